/*
 * Moves the wizard to the dependency check page and publishes NavigateToDependenciesCheck. When
 * the dependencies view model asks for warnings to be shown, it also opens that model's dependency
 * view on the UI thread.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using System;
using System.Windows;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Navigation
{
    public class DependenciesCheckPageNavigation : INavigationPage
    {
        private IEventAggregator eventAggregator;
        private IWizardViewModelLocator wizardViewModelLocator;

        public Windows Page => Windows.DependenciesCheck;

        public DependenciesCheckPageNavigation(IEventAggregator eventAggregator, IWizardViewModelLocator wizardViewModelLocator)
        {
            this.eventAggregator = eventAggregator;
            this.wizardViewModelLocator = wizardViewModelLocator;
        }

        public Windows Navigate()
        {
            wizardViewModelLocator.MainWindowViewModel.CurrentPage = Page;
            eventAggregator.PublishMessage<NavigateToDependenciesCheck>(new NavigateToDependenciesCheck());
            // Read after the message is published, so handlers of that message can still change
            // the flag.
            if (wizardViewModelLocator.DependenciesCheckViewModel.ShowWarningsInDependenciesView)
            {
                // Dispatcher.Invoke runs the call on the UI thread and waits for it, so Navigate
                // can be called from a background thread but returns only after
                // OpenDependenciesCheckView has returned.
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    wizardViewModelLocator.DependenciesCheckViewModel.OpenDependenciesCheckView();
                }));
            }
            return Page;
        }
    }

}
