/*
 * Creates the wizard's view models on demand and wires them together. The constructor creates one
 * Prism event aggregator and one assessment builder, and every view model receives that same
 * builder, so they all share its services and state. Each view-model property builds its instance
 * on first read, calls Initialize once, then caches and returns it. Because no locking is used,
 * the first read of each property should come from a single thread.
 */
using System.Collections.Generic;
using Zenletia.AssessmentWizard.Utilities;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Zenletia.AssessmentWizard.Core
{
    /// <summary>
    /// Lets consumers that only need the aggregator see it without the rest of the locator.
    /// </summary>
    public interface ILocator
    {
        EventAggregator EventAggregator { get; set; }
    }

    public interface IWizardViewModelLocator
    {
        AbortedViewModel AbortedViewModel { get; }
        IAssessmentBuilder AssessmentBuilder { get; }
        List<string> ScannersPaths { get; }
        CompleteViewModel CompleteViewModel { get; }
        EventAggregator EventAggregator { get; set; }
        LoginViewModel LoginViewModel { get; }
        MainWindowViewModel MainWindowViewModel { get; }
        SelectDirectoryViewModel SelectDirectoryViewModel { get; }
        ProgressViewModel ProgressViewModel { get; }
        DependenciesCheckViewModel DependenciesCheckViewModel { get; }
    }

    public class WizardViewModelLocator : IWizardViewModelLocator, ILocator
    {
        private IAssessmentBuilder assessmentBuilder;
        private AbortedViewModel abortedView;
        private List<string> scannersPaths;
        private CompleteViewModel completeView;
        private DependenciesCheckViewModel dependenciesCheckViewModel;
        private LoginViewModel loginViewModel;
        private MainWindowViewModel mainWindowViewModel;
        private ProgressViewModel progressViewModel;
        private SelectDirectoryViewModel selectDirectoryViewModel;

        /// <summary>
        /// The aggregator must be assigned first because the builder is constructed with it;
        /// swapping the two lines would hand the builder a null aggregator.
        /// </summary>
        public WizardViewModelLocator()
        {
            EventAggregator = new EventAggregator();
            assessmentBuilder = new AssessmentBuilder(EventAggregator);
        }

        public AbortedViewModel AbortedViewModel
        {
            get 
            {
                if (abortedView == null)
                {
                    // The field is set before Initialize runs, so a read of this property made
                    // during Initialize gets the same instance instead of creating a second one.
                    abortedView = new AbortedViewModel(EventAggregator, assessmentBuilder);
                    abortedView.Initialize();
                }

                return abortedView; 
            }
        }

        /// <summary>
        /// The constructor already fills this field, so this getter returns the builder created
        /// there, which is the one every view model shares.
        /// </summary>
        public IAssessmentBuilder AssessmentBuilder
        {
            get
            {
                if (assessmentBuilder == null)
                {
                    assessmentBuilder = new AssessmentBuilder(EventAggregator);
                }

                return assessmentBuilder;
            }
        }

        /// <summary>
        /// The scanner paths are read once and cached, so folders added on disk after the first
        /// read are not seen.
        /// </summary>
        public List<string> ScannersPaths
        {
            get
            {
                if (scannersPaths == null)
                {
                    scannersPaths = Utils.GetScannersPath();
                }

                return scannersPaths;
            }
        }

        public CompleteViewModel CompleteViewModel 
        {
            get
            {
                if (completeView != null)
                {
                    return completeView;
                }

                // This view model receives only the builder and no event aggregator.
                completeView = new CompleteViewModel(assessmentBuilder);
                completeView.Initialize();
                return completeView;
            }
        }

        /// <summary>
        /// Replacing the aggregator after construction affects only view models created afterwards;
        /// the builder and any view model already cached keep the original instance.
        /// </summary>
        public EventAggregator EventAggregator { get; set; }

        public LoginViewModel LoginViewModel
        {
            get 
            {
                if(loginViewModel == null)
                {
                    loginViewModel = new LoginViewModel(assessmentBuilder);
                    loginViewModel.Initialize();
                }

                return loginViewModel; 
            }
        }

        public MainWindowViewModel MainWindowViewModel
        {
            get
            {
                if (mainWindowViewModel != null)
                {
                    return mainWindowViewModel;
                }

                mainWindowViewModel = new MainWindowViewModel(assessmentBuilder);
                mainWindowViewModel.Initialize();
                return mainWindowViewModel;
            }
        }

        public ProgressViewModel ProgressViewModel 
        {
            get
            {
                if (progressViewModel == null)
                {
                    // Receives the shared aggregator and builder, so its events and the services
                    // it uses are the same as those of the other pages.
                    progressViewModel = new ProgressViewModel(EventAggregator, assessmentBuilder);
                    progressViewModel.Initialize();
                }

                return progressViewModel;
            }
        }

        public SelectDirectoryViewModel SelectDirectoryViewModel
        {
            get
            {
                if (selectDirectoryViewModel == null)
                {
                    selectDirectoryViewModel = new SelectDirectoryViewModel(EventAggregator, assessmentBuilder);
                    selectDirectoryViewModel.Initialize();
                }

                return selectDirectoryViewModel;
            }
        }

        public DependenciesCheckViewModel DependenciesCheckViewModel
        {
            get
            {
                if (dependenciesCheckViewModel == null)
                {
                    dependenciesCheckViewModel = new DependenciesCheckViewModel(EventAggregator, assessmentBuilder);
                    dependenciesCheckViewModel.Initialize();
                }

                return dependenciesCheckViewModel;
            }
        }
    }
}
