/*
 * Runs the prerequisite-check step of the wizard. It asks the assessment builder's loader to check
 * scanner and analyzer dependencies, filters the results into the lists the view binds to, and
 * turns a failed project build into a warning rather than a missing requirement. Continuing checks
 * the scanners again and either moves on to the in-progress view or opens a modal confirmation
 * dialog; that dialog's confirm or cancel command sets a flag that is read once the dialog closes.
 * A second modal, opened through OpenDependenciesCheckView, lets the user continue anyway, say the
 * project is already compiled, or cancel; each choice clears the warning flag. The warning flag is
 * copied to the main window's view model, and every dialog choice is reported as a
 * NavigationEvent; Initialize must run before any command is used.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.DTO;
using Zenletia.AssessmentWizard.Models;
using Zenletia.AssessmentWizard.Utilities;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Zenletia.AssessmentWizard.Views;
using Microsoft.Practices.Prism.Events;
using Mobilize.Assessment.ExecutionManager.Enums;
using Mobilize.Assessment.ExecutionManager.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TimePunch.Metro.Wpf.ViewModel;

namespace Zenletia.AssessmentWizard.ViewModels
{
    /// <summary>
    /// Holds the two dialog windows and the confirmation flag as shared state, because the dialogs
    /// run their own commands on this same view model while the method that opened them waits for
    /// ShowDialog to return.
    /// </summary>
    public class DependenciesCheckViewModel : ViewModelBase
    {
        //To Build Message
        public bool WithWarnings
        {
            get { return GetPropertyValue(() => WithWarnings); }
            // Besides storing the value, the setter copies it to the main window's view model, so
            // every assignment, including the ones in the constructors, needs the ViewModelLocator
            // resource to be available.
            set
            {
                SetPropertyValue(() => WithWarnings, value);
                ViewModelLocator.MainWindowViewModel.WithWarnings = value;
            }
        }

        private bool showWarningsInProgressView;
        public bool ShowWarningsInProgressView
        {
            // Reads false whenever WithWarnings is false, whatever was stored, so clearing
            // WithWarnings hides the warning in both views at once.
            get { return showWarningsInProgressView && WithWarnings; }
            // Setting this flag also sets ShowWarningsInDependenciesView to the opposite value, so
            // at most one of the two stored flags is true.
            set
            {
                showWarningsInProgressView = value;
                ShowWarningsInDependenciesView = !value;
            }
        }

        private bool showWarningsInDependenciesView;
        public bool ShowWarningsInDependenciesView
        {
            get { return showWarningsInDependenciesView && WithWarnings; }
            set { showWarningsInDependenciesView = value; }
        }
        //To BuildMessage

        private readonly IAssessmentBuilder assessmentBuilder;
      
        private DependenciesConfirmationView dependenciesConfirmationView;
        private ConfirmationAnalysisView confirmationAnalysisView;
        private DependenciesCheckView dependenciesCheckView;
        /// <summary>
        /// Set to true by the analysis-confirmation command and to false by the close command;
        /// ExecuteContinueAnalysisCommand reads it after the confirmation dialog closes.
        /// </summary>
        private bool confirmationReceivedToContinue;
        private readonly string termOfUse = @"https://www.vendor.example/terms-of-use";
        private IEventAggregator eventAggregator;

        public DependenciesCheckViewModel(EventAggregator eventAggregator, IAssessmentBuilder assessmentBuilder)
        {
            this.eventAggregator = eventAggregator;
            this.assessmentBuilder = assessmentBuilder;
            // The order matters: setting ShowWarningsInProgressView to false first sets the
            // dependencies-view flag to true, and the next line turns it back to false, so both
            // flags start out false.
            confirmationReceivedToContinue = false;
            dependencyStatusManager = new DependencyStatusManager();
            WithWarnings = false;
            ShowWarningsInProgressView = false;
            ShowWarningsInDependenciesView = false;
        }

        /// <summary>
        /// Names of analyzers that have a dependency in UnableToExecute status. This is a deferred query
        /// over the last loaded list, so it is re-evaluated each time it is enumerated.
        /// </summary>
        IEnumerable<string> analyzersUnableToLoad;
        DependencyStatusManager dependencyStatusManager;

        /// <summary>
        /// This constructor leaves the two show-warning fields at their default of false and does
        /// not assign the event aggregator.
        /// </summary>
        public DependenciesCheckViewModel(IAssessmentBuilder assessmentBuilder)
        {
            this.assessmentBuilder = assessmentBuilder;
            dependencyStatusManager = new DependencyStatusManager();
            WithWarnings = false;
        }

        /// <summary>
        /// Looks the locator up among the application's resources on every access; the as-cast
        /// gives null when the resource is not a WizardViewModelLocator.
        /// </summary>
        private WizardViewModelLocator ViewModelLocator
        {
            get
            {
                return Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            }
        }

        public bool PrerequisiteInstalled
        {
            get { return GetPropertyValue(() => PrerequisiteInstalled); }
            set { SetPropertyValue(() => PrerequisiteInstalled, value); }
        }

        public ICommand ContinueAnalysisCommand
        {
            get { return GetPropertyValue(() => ContinueAnalysisCommand); }
            set { SetPropertyValue(() => ContinueAnalysisCommand, value); }
        }

        public ICommand ContinueAnywayCommand
        {
            get { return GetPropertyValue(() => ContinueAnywayCommand); }
            set { SetPropertyValue(() => ContinueAnywayCommand, value); }
        }

        public ICommand AlreadyCompiledCommand
        {
            get { return GetPropertyValue(() => AlreadyCompiledCommand); }
            set { SetPropertyValue(() => AlreadyCompiledCommand, value); }
        }

        public ICommand CloseDependenciesConfirmationCommand
        {
            get { return GetPropertyValue(() => CloseDependenciesConfirmationCommand); }
            set { SetPropertyValue(() => CloseDependenciesConfirmationCommand, value); }
        }

        public ICommand AnalysisConfirmationCommand
        {
            get { return GetPropertyValue(() => AnalysisConfirmationCommand); }
            set { SetPropertyValue(() => AnalysisConfirmationCommand, value); }
        }

        public ICommand CheckDependenciesCommand
        {
            get { return GetPropertyValue(() => CheckDependenciesCommand); }
            set { SetPropertyValue(() => CheckDependenciesCommand, value); }
        }

        public ICommand CompilationAnalysisCloseCommand
        {
            get { return GetPropertyValue(() => CompilationAnalysisCloseCommand); }
            set { SetPropertyValue(() => CompilationAnalysisCloseCommand, value); }
        }

        public ICommand SetCursorNormalCommand
        {
            get { return GetPropertyValue(() => SetCursorNormalCommand); }
            set { SetPropertyValue(() => SetCursorNormalCommand, value); }
        }

        /// <summary>
        /// True only while ReRunCheck is running, so the view can show progress during a re-check.
        /// </summary>
        public bool IsVerifyingRequirements
        {
            get { return GetPropertyValue(() => IsVerifyingRequirements); }
            set { SetPropertyValue(() => IsVerifyingRequirements, value); }
        }

        /// <summary>
        /// Holds the analyzer dependency rows left after LoadScannersStatusAndDependencies has
        /// filtered them; it is null until that method has run for the first time.
        /// </summary>
        public ObservableCollection<AnalysisDependency> AnalyzerDependencies
        {
            get { return GetPropertyValue(() => AnalyzerDependencies); }
            set { SetPropertyValue(() => AnalyzerDependencies, value); }
        }

        /// <summary>
        /// Holds scanner statuses from the loader, leaving out the scanner named "Others".
        /// </summary>
        public ObservableCollection<ScannerStatusDTO> ScannersToBeExecuted
        {
            get { return GetPropertyValue(() => ScannersToBeExecuted); }
            set { SetPropertyValue(() => ScannersToBeExecuted, value); }
        }


        private void CanExecuteContinueAnalysisCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            // The command is enabled only while the loader reports at least one scanner to
            // execute.
            eventArgs.CanExecute = assessmentBuilder.AssessmentLoader.GetScannersToExecute().Any();
        }

        private void ExecuteContinueAnalysisCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            // The null-conditional call is needed because this command can run without the
            // analysis confirmation view ever having been opened.
            confirmationAnalysisView?.Close();
            WithWarnings = false;
            // A fresh scanner check decides the path: true moves straight to the in-progress view,
            // and false asks the user to confirm first.
            bool noDependenciesMissing = assessmentBuilder.AssessmentLoader.CheckScannerDependencies();

            if (noDependenciesMissing)
            {
                ViewModelLocator.MainWindowViewModel.NavigationService.NextView(Windows.InProgress);
            }
            else
            {
                // ShowDialog blocks until a command in the dialog closes it, so the flag checked
                // next already holds the user's choice; it is cleared first, so a dialog closed
                // any other way counts as no.
                confirmationReceivedToContinue = false;
                OpenDependenciesConfirmationView();
                if (confirmationReceivedToContinue)
                {
                    ViewModelLocator.MainWindowViewModel.NavigationService.NextView(Windows.InProgress);
                }
            }
        }

        private void OpenDependenciesConfirmationView()
        {
            // The wait cursor stays until something sets Mouse.OverrideCursor back to null, as
            // SetCursorNormalCommand does.
            Mouse.OverrideCursor = Cursors.Wait;
            dependenciesConfirmationView = new DependenciesConfirmationView();
            dependenciesConfirmationView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ExecutionData.Instance.Collector.ReportEvent("NavigationEvent", new Dictionary<string, string>
            {
                {"Value", "RequirementsConfirmationModal"},
            });
            dependenciesConfirmationView.ShowDialog();
        }

        /// <summary>
        /// Opens the analysis confirmation modal. Its continue-anyway, already-compiled and cancel
        /// commands all close it through the confirmationAnalysisView field assigned here.
        /// </summary>
        public void OpenDependenciesCheckView()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            confirmationAnalysisView = new ConfirmationAnalysisView();
            confirmationAnalysisView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ExecutionData.Instance.Collector.ReportEvent("NavigationEvent", new Dictionary<string, string>
            {
                {"Value", "RequirementsConfirmationModal"},
            });

            confirmationAnalysisView.ShowDialog();
        }


        public override void Initialize()
        {
            ContinueAnalysisCommand = RegisterCommand(ExecuteContinueAnalysisCommand, CanExecuteContinueAnalysisCommand, true);
            CloseDependenciesConfirmationCommand = RegisterCommand(ExecuteCloseDependenciesConfirmationCommand, CanExecuteCloseDependenciesConfirmationCommand, true);
            AnalysisConfirmationCommand = RegisterCommand(ExecuteAnalysisConfirmationCommand, CanExecuteAnalysisConfirmationCommand, true);
            CheckDependenciesCommand = RegisterCommand(ExecuteCheckDependenciesCommand, CanExecuteCheckDependenciesCommand, true);
            CompilationAnalysisCloseCommand = RegisterCommand(ExecuteCloseConfirmationAnalysisViewCommand, CanExecuteCloseConfirmationAnalysisViewCommand, true);
            SetCursorNormalCommand = RegisterCommand(ExecuteSetCursorNormalCommand, CanExecuteSetCursorNormalCommand, true);
            ContinueAnywayCommand = RegisterCommand(ExecuteContinueAnywayCommand, CanExecuteContinueAnywayCommand, true);
            AlreadyCompiledCommand = RegisterCommand(ExecuteAlreadyCompiledCommand, CanExecuteAlreadyCompiledCommand, true);

            // Each call pairs a property with the command given next to it; the calls with no
            // command register only the property itself.
            AddPropertyChangedNotification(() => Error, ContinueAnalysisCommand);
            AddPropertyChangedNotification(() => AnalyzerDependencies, CheckDependenciesCommand);
            AddPropertyChangedNotification(() => ContinueAnalysisCommand);
            AddPropertyChangedNotification(() => IsVerifyingRequirements, ContinueAnalysisCommand);

            AddPropertyChangedNotification(() => WithWarnings);
        }

        private void CanExecuteContinueAnywayCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        /// <summary>
        /// Expects confirmationAnalysisView to have been opened, because Close is called on it
        /// without a null check.
        /// </summary>
        private void ExecuteContinueAnywayCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            ExecutionData.Instance.Collector.ReportEvent("NavigationEvent", new Dictionary<string, string>
            {
                {"Value", "ContinueAnywayCommand"},
            });
            WithWarnings = false;
            confirmationAnalysisView.Close();
        }

        private void CanExecuteAlreadyCompiledCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        /// <summary>
        /// Behaves the same as continue-anyway, except that the reported value tells the two
        /// choices apart.
        /// </summary>
        private void ExecuteAlreadyCompiledCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            ExecutionData.Instance.Collector.ReportEvent("NavigationEvent", new Dictionary<string, string>
            {
                {"Value", "AlreadyCompiledCommand"},
            });
            WithWarnings = false;
            confirmationAnalysisView.Close();
        }


        private void CanExecuteAnalysisConfirmationCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        private void ExecuteAnalysisConfirmationCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            ExecutionData.Instance.Collector.ReportEvent("NavigationEvent", new Dictionary<string, string>
            {
                {"Value", "CommandExecuteAnalysisConfirmed"},
            });
            confirmationReceivedToContinue = true;
            // Closing the dialog lets ShowDialog in OpenDependenciesConfirmationView return, and
            // ExecuteContinueAnalysisCommand then reads the flag just set to true.
            dependenciesConfirmationView.Close();
        }

        private void CanExecuteCloseDependenciesConfirmationCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        private void ExecuteCloseDependenciesConfirmationCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            ExecutionData.Instance.Collector.ReportEvent("NavigationEvent", new Dictionary<string, string>
            {
                {"Value", "CommandExecuteAnalysisCancelled"},
            });
            // The flag is set to false before closing, so ExecuteContinueAnalysisCommand stays on
            // this view once the dialog returns.
            confirmationReceivedToContinue = false;
            dependenciesConfirmationView.Close();
        }

        private void CanExecuteCloseConfirmationAnalysisViewCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        private void ExecuteCloseConfirmationAnalysisViewCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            ExecutionData.Instance.Collector.ReportEvent("NavigationEvent", new Dictionary<string, string>
            {
                {"Value", "ConfirmationAnalysisViewCancelled"},
            });
            confirmationAnalysisView.Close();
            WithWarnings = false;
        }

        private void CanExecuteSetCursorNormalCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        private void ExecuteSetCursorNormalCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            // Clearing the override gives control of the cursor back to the elements under the
            // mouse, which undoes the wait cursor set when a dialog opens or a re-check starts.
            Mouse.OverrideCursor = null;
        }

        private void CanExecuteCheckDependenciesCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            // A re-check is offered only while at least one scanner has Missing
            // status.
            eventArgs.CanExecute = assessmentBuilder.AssessmentLoader.Scanners.Any(s => s.Status == ScannerStatus.Missing);
        }

        private void ExecuteCheckDependenciesCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            ReRunCheck();
        }

        /// <summary>
        /// Does nothing; the commands are set up in Initialize, and the data is loaded by
        /// CheckDependencies and ReRunCheck.
        /// </summary>
        public override void InitializePage(object extraData)
        {
        }

        public bool CheckDependencies()
        {
            bool noDependenciesMissing = assessmentBuilder.AssessmentLoader.CheckScannerDependencies();
            LoadScannersStatusAndDependencies();
            // Returns true only when the scanner check passes and no analyzer row is left after
            // filtering. A failed project build alone still gives true, because that row is
            // removed and becomes a warning.
            return noDependenciesMissing && !AnalyzerDependencies.Any();
        }

        private void LoadScannersStatusAndDependencies()
        {
            List<AnalysisDependency> analyzersDependencies = assessmentBuilder.AssessmentLoader.CheckAnalyzersDependencies();
            // Must run before the filtering below, because it removes the build-project row from
            // the list that the queries read.
            ProcessWinFormsBuildProjectWarning(analyzersDependencies);

            // Statuses are stored as strings, so each one is compared with the text that
            // DependencyStatusManager maps to a DependencyStatus value.
            IEnumerable<AnalysisDependency> linkedAnalysisDependencies = analyzersDependencies.Where(d=> d.Status != dependencyStatusManager.DependencyStatusString[DependencyStatus.Ready]);
            analyzersUnableToLoad = linkedAnalysisDependencies.Where(d => d.Status == dependencyStatusManager.DependencyStatusString[DependencyStatus.UnableToExecute]).Select(d => d.Analyzer);


            // For an analyzer that could not load, only its UnableToExecute rows are kept. For example,
            // rows (X, UnableToExecute), (X, other non-Ready) and (Y, non-Ready) give (X,
            // UnableToExecute) and (Y, non-Ready). The ObservableCollection constructor enumerates the query at once.
            AnalyzerDependencies = new ObservableCollection<AnalysisDependency>(linkedAnalysisDependencies.Where(d => !analyzersUnableToLoad.Contains(d.Analyzer) || d.Status == dependencyStatusManager.DependencyStatusString[DependencyStatus.UnableToExecute]));
            ScannersToBeExecuted = new ObservableCollection<ScannerStatusDTO>(assessmentBuilder.AssessmentLoader.GetScannerStatus().Where(s => s.Name != "Others"));
        }

        public void ReRunCheck()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            IsVerifyingRequirements = true;
            // The boolean result is not used here; the lists shown afterwards come from
            // LoadScannersStatusAndDependencies.
            assessmentBuilder.AssessmentLoader.CheckScannerDependencies();
            LoadScannersStatusAndDependencies();
            // The cursor and the verifying flag are reset only after the lists have been rebuilt.
            Mouse.OverrideCursor = null;
            IsVerifyingRequirements = false;
        }

        /// <summary>
        /// Process warning only exist when the proj or sln can't be built
        /// </summary>
        private void ProcessWinFormsBuildProjectWarning(List<AnalysisDependency> analyzersDependencies)
        {
            // Only the first C# BuiltProject row whose status is not Ready is handled. If there is
            // none, WithWarnings keeps its previous value.
            AnalysisDependency buildProjectWarning = analyzersDependencies.FirstOrDefault(a => a.Analyzer.Equals("CSharp") && a.DependencyName.Equals("BuiltProject") && a.Status != dependencyStatusManager.DependencyStatusString[DependencyStatus.Ready]);
            if (buildProjectWarning != null)
            {
                // Removing the row changes the caller's list, so the failed build never appears in
                // AnalyzerDependencies and does not count against CheckDependencies.
                analyzersDependencies.Remove(buildProjectWarning);
                WithWarnings = true;
                // True only when the list is empty after the removal, even of rows with Ready status.
                // For example, a list holding just the failed build shows the warning in the
                // progress view, while any remaining row shows it in the dependencies view
                // instead.
                ShowWarningsInProgressView = !analyzersDependencies.Any();
            }
        }
    }
}
