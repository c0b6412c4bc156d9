/*
 * Backs the analysis progress page. It listens on the Prism event aggregator for overall
 * percentage and execution-state messages, and turns the percentage into the setting-up versus
 * analyzing display flags. When a final state arrives, it moves the wizard to the completed or
 * aborted page; cancelling leads to the cancelled page. Per-analyzer progress comes from reporters
 * that LoadAnalyzersDetail attaches to each assessment, and these update AnalyzerDetail items on
 * the UI dispatcher. RunAssessment starts the run with the folder chosen on the directory page,
 * and ValidateRequirements chooses between the dependencies page and the in-progress page.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Models;
using Zenletia.AssessmentWizard.Utilities;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Microsoft.Practices.Prism.Events;
using Mobilize.Assessment.ExecutionManager.Interfaces;
using Mobilize.Assessment.ExecutionReporter;
using Mobilize.Common.Notifier;
using Mobilize.Common.Notifier.EventMessages;
using TimePunch.Metro.Wpf.EventAggregation;
using TimePunch.Metro.Wpf.ViewModel;

namespace Zenletia.AssessmentWizard.ViewModels
{
    public class ProgressViewModel : ViewModelBase
    {
        private readonly IAssessmentBuilder assessmentBuilder;
        private readonly Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator;

        /// <summary>
        /// The user's details toggle; it is combined with IsAnalyzing to derive the two display
        /// flags.
        /// </summary>
        private bool isShowingDetails;

        /// <summary>
        /// The handlers run on the publishing thread under Prism's default subscription. The base
        /// receives a null TimePunch aggregator, so all messaging here goes through the injected
        /// Prism aggregator. The initial state is SettingUp true, both detail flags false and a
        /// starting message.
        /// </summary>
        public ProgressViewModel(Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator, IAssessmentBuilder assessmentBuilder) : base(null)
        {
            this.eventAggregator = eventAggregator;
            this.eventAggregator.GetEvent<PercentageProgressMessage>().Subscribe(ProgressSetup);
            this.eventAggregator.GetEvent<ExecutionStateMessage>().Subscribe(ExecutionState);
            this.assessmentBuilder = assessmentBuilder;
            SettingUp = true;
            IsAnalyzingWithDetails = false;
            IsAnalyzingWithoutDetails = false;
            isShowingDetails = false;
            SettingUpMessage = "Getting Started";
            AnalyzersDetails = new ObservableCollection<AnalyzerDetail>();
        }

        public ObservableCollection<AnalyzerDetail> AnalyzersDetails
        {
            get { return GetPropertyValue(() => AnalyzersDetails); }
            set { SetPropertyValue(() => AnalyzersDetails, value); }
        }

        public ICommand AboutCommand
        {
            get { return GetPropertyValue(() => AboutCommand); }
            set { SetPropertyValue(() => AboutCommand, value); }
        }

        public ICommand CancelCommand
        {
            get { return GetPropertyValue(() => CancelCommand); }
            set { SetPropertyValue(() => CancelCommand, value); }
        }

        public ICommand MoreDetailsCommand
        {
            get { return GetPropertyValue(() => MoreDetailsCommand); }
            set { SetPropertyValue(() => MoreDetailsCommand, value); }
        }

        public bool IsAnalyzing
        {
            get { return GetPropertyValue(() => IsAnalyzing); }
            set
            {
                // SettingUp is kept as the inverse and assigned first, so its change notification
                // fires before that of IsAnalyzing.
                SettingUp = !value;
                SetPropertyValue(() => IsAnalyzing, value);
            }
        }
        public bool IsAnalyzingWithDetails
        {
            get { return GetPropertyValue(() => IsAnalyzingWithDetails); }
            set { SetPropertyValue(() => IsAnalyzingWithDetails, value); }
        }
        public bool IsAnalyzingWithoutDetails
        {
            get { return GetPropertyValue(() => IsAnalyzingWithoutDetails); }
            set { SetPropertyValue(() => IsAnalyzingWithoutDetails, value); }
        }

        /// <summary>
        /// Stores the value, derives the display flags from it and notifies last. For example, 0
        /// gives IsAnalyzing false, SettingUp true and both detail flags false, while 35 with
        /// details hidden gives IsAnalyzing true and only IsAnalyzingWithoutDetails true. A
        /// negative value counts as not analyzing.
        /// </summary>
        public int Progress
        {
            get { return ProgressValue; }
            set
            {
                ProgressValue = value;
                IsAnalyzing = ProgressValue > 0;
                IsAnalyzingWithDetails = IsAnalyzing && isShowingDetails;
                IsAnalyzingWithoutDetails = IsAnalyzing && !isShowingDetails;
                SetPropertyValue(() => Progress, value);
            }
        }

        public bool SettingUp
        {
            get { return GetPropertyValue(() => SettingUp); }
            set { SetPropertyValue(() => SettingUp, value); }
        }

        public string SettingUpMessage
        {
            get { return GetPropertyValue(() => SettingUpMessage); }
            set { SetPropertyValue(() => SettingUpMessage, value); }
        }

        public string InputFolder
        {
            get {   return ViewModelLocator.SelectDirectoryViewModel.InputFolder; }            
        }

        private WizardViewModelLocator ViewModelLocator
        {
            get { return Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator; }
        }
        
        /// <summary>
        /// Backing value for Progress; the getter reads it, not the stored property value.
        /// </summary>
        private int ProgressValue { get; set; }

        public void CanExecuteCancelCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        /// <summary>
        /// Requests cancellation through TaskManager, then fills in the aborted page's fields
        /// before navigating to Cancelled, so that page shows the cancellation message.
        /// </summary>
        public void ExecuteCancelCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            TaskManager.ExecuteAction(CancelExecution);
            ViewModelLocator.AbortedViewModel.Cancelled = true;
            ViewModelLocator.AbortedViewModel.ErrorMessage = "You have cancelled the analysis.";
            ViewModelLocator.MainWindowViewModel.NavigationService.NextView(Windows.Cancelled);
        }

        public override void Initialize()
        {
            
            CancelCommand = RegisterCommand(ExecuteCancelCommand, CanExecuteCancelCommand, true);
            AboutCommand = RegisterCommand(ExecuteAboutCommand, CanExecuteAboutCommand, true);
            MoreDetailsCommand = RegisterCommand(ExecuteMoreDetailsCommand, CanExecuteMoreDetailsCommand, true);
            // MoreDetailsCommand depends on SettingUp, which flips together with IsAnalyzing, so
            // it is re-queried on IsAnalyzing changes.
            AddPropertyChangedNotification(() => IsAnalyzing, MoreDetailsCommand);
        }

        public override void InitializePage(object extraData)
        {
        }

        public void RunAssessment()
        {
            // Passes the folder picked on the directory page, the output path from
            // CompleteViewModel and the locator itself.
            assessmentBuilder.AssessmentUploaderService.RunAssessment(InputFolder, ViewModelLocator.CompleteViewModel.GetOutputPath(), ViewModelLocator);
        }

        public void ValidateRequirements()
        {
            // A failed dependency check sends the wizard to the dependencies page instead of
            // starting progress.
            if (!ViewModelLocator.DependenciesCheckViewModel.CheckDependencies())
            {
                ViewModelLocator.MainWindowViewModel.NavigationService.NextView(Windows.DependenciesCheck);
            }
            else
            {
                ViewModelLocator.MainWindowViewModel.NavigationService.NextView(Windows.InProgress);    
            }
        }
        
        private void CancelExecution()
        {
            assessmentBuilder.AssessmentManagementService.Cancel();
        }

        private void ManageCrashedError()
        {
            // The guard stops repeated crash messages from navigating to Aborted more than once.
            if(ViewModelLocator.MainWindowViewModel.CurrentPage != Windows.Aborted)
            {
                ViewModelLocator.MainWindowViewModel.NavigationService.NextView(Windows.Aborted);
            }
        }
    
        private void CanExecuteAboutCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        private void ExecuteAboutCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            Process.Start("https://www.vendor.example/terms-of-use");
        }

        /// <summary>
        /// Creates one AnalyzerDetail per assessment, starting at 0, and registers a reporter on
        /// that assessment. Each callback captures its own currentAnalyzer, because the variable is
        /// declared inside the loop body. The callback blocks on Dispatcher.Invoke so the update
        /// runs on the UI thread. The new collection is assigned once at the end, which raises a
        /// single property change; an empty list gives an empty collection.
        /// </summary>
        public void LoadAnalyzersDetail(System.Collections.Generic.List<IAssessmentCoreManager> assessments)
        {
            var localAnalyzersDetails = new System.Collections.Generic.List<AnalyzerDetail>();
            foreach (var assessment in assessments)
            {
                var currentAnalyzer = new AnalyzerDetail()
                {
                    Name = assessment.FriendlyProductName,
                    Progress = 0,
                };
                localAnalyzersDetails.Add(currentAnalyzer);
                var reporter = new AnalyzerDetailReporter()
               {
                   Action = (progressCount) =>
                   {

                       Application.Current.Dispatcher.Invoke(new System.Action(() =>
                      {
                          currentAnalyzer.Progress = progressCount;
                          // Refreshes the default view of whatever collection AnalyzersDetails
                          // holds at that moment, so bound lists re-read the items and show the
                          // new Progress value.
                          CollectionViewSource.GetDefaultView(AnalyzersDetails).Refresh();
                      }));
                   }
               };
                assessment.Reporters.Add(reporter);
            }

            AnalyzersDetails = new ObservableCollection<AnalyzerDetail>(localAnalyzersDetails);
        }

        private void CanExecuteMoreDetailsCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            // Disabled while SettingUp is true, that is, until a progress value above 0 has
            // arrived.
            eventArgs.CanExecute = !SettingUp;
        }

        private void ExecuteMoreDetailsCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            // Only the detail flags change here; Progress and IsAnalyzing stay as they are.
            isShowingDetails = !isShowingDetails;
            IsAnalyzingWithDetails = IsAnalyzing && isShowingDetails;
            IsAnalyzingWithoutDetails = IsAnalyzing && !isShowingDetails;
        }
        /// <summary>
        /// Error, which the management service publishes when a scanner throws, leads to the aborted
        /// page. Completed, published once every scanner has ended, builds the result items from
        /// the management service, stores the detected source technologies on CompleteViewModel and
        /// then moves to Completed. Any other state is ignored.
        /// </summary>
        private void ExecutionState(ProgressState state)
        {
            if (state.Equals(ProgressState.Error))
            {
                ManageCrashedError();
            }

            if (state.Equals(ProgressState.Completed))
            {
                
                ViewModelLocator.CompleteViewModel.SourceTechnologiesDetected = assessmentBuilder.AssessmentResultManagement.SetupResultsItems(assessmentBuilder.AssessmentManagementService);

                ViewModelLocator.MainWindowViewModel.NavigationService.NextView(Windows.Completed);
            }
        }

        /// <summary>
        /// Handler for PercentageProgressMessage; it routes the payload through the Progress setter
        /// so that all display flags update together.
        /// </summary>
        private void ProgressSetup(int progress)
        {
            Progress = progress;
        }
    }
}
