/*
 * Builds the wizard's closing page, where the assessment results are either uploaded or opened on
 * the local machine before the application exits. The constructor fixes one output results folder,
 * and every later path is built from it through GetOutputPath. Initialize wires each command to
 * its handler. The main path is ExecuteBrowseCommand: it copies the wizard logs into the output
 * folder, then either runs UploadAssessmentFile on a background task when an internet connection
 * and studio details exist, or zips the results and opens them locally. Both routes end by calling
 * the uploader service's FinishAssessmentWizard and publishing ExitApplication.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TimePunch.Metro.Wpf.ViewModel;
using System.Windows.Input;
using System.Management;
using Zenletia.AssessmentWizard.Utilities;
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Models;
using Zenletia.AssessmentWizard.Utilities.Interfaces;

namespace Zenletia.AssessmentWizard.ViewModels
{
    /// <summary>
    /// View model for the final page. Every service it calls comes through the injected
    /// IAssessmentBuilder, and InputFolder is read from the directory-selection view model.
    /// </summary>
    public class CompleteViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Set from sender.ToString() in ExecuteIdentifiedIssueCommand just before navigating, so
        /// the identified-issue page can read which entry was chosen.
        /// </summary>
        private string technologySelected = string.Empty;
        /// <summary>
        /// Computed once in the constructor. It is the root that GetOutputPath extends and the path
        /// handed to FinishAssessmentWizard, so the zip, upload and clean-up calls all use the same
        /// folder.
        /// </summary>
        readonly string outputResultsPath;
        public string TechnologySelected
        {
            get { return technologySelected; }
            set { technologySelected = value; }
        }
        ObservableCollection<SourceTechnologiesDetected> sourceTechnologiesDetected = new ObservableCollection<SourceTechnologiesDetected>();
        public ObservableCollection<SourceTechnologiesDetected> SourceTechnologiesDetected
        {
            get
            {
                return sourceTechnologiesDetected;
            }
            set
            {
                sourceTechnologiesDetected = value;
            }
        }
        /// <summary>
        /// Opened through the shell by ExecuteAboutCommand.
        /// </summary>
        readonly string termOfUse = "https://www.vendor.example/terms-of-use";
        /// <summary>
        /// Supplies the uploader service, compression utilities, result management and studio
        /// services used throughout the class.
        /// </summary>
        readonly IAssessmentBuilder assessmentBuilder;
        #endregion

        #region Public Fields

        #endregion

        #region Constructor

        /// <summary>
        /// Upload starts out as available. The results path is generated here rather than per call,
        /// so every later method works against the same folder.
        /// </summary>
        public CompleteViewModel(IAssessmentBuilder assessmentBuilder)
        {
            UploadResultsAvailable = true;
            this.assessmentBuilder = assessmentBuilder;
            IssuesFound = false;
            outputResultsPath = this.assessmentBuilder.AssessmentUploaderService.GenerateOutputAssessmentResultsPath();
        }

        #endregion

        #region Commands

        #region Registering commands

        /// <summary>
        /// The command properties are stored through GetPropertyValue/SetPropertyValue and stay
        /// null until Initialize registers them.
        /// </summary>
        public ICommand AboutCommand
        {
            get { return this.GetPropertyValue(() => AboutCommand); }
            set { this.SetPropertyValue(() => AboutCommand, value); }
        }

        public ICommand BrowserCommand
        {
            get { return this.GetPropertyValue(() => BrowserCommand); }
            set { this.SetPropertyValue(() => BrowserCommand, value); }
        }

        public ICommand IdentifiedIssueCommand
        {
            get { return this.GetPropertyValue(() => IdentifiedIssueCommand); }
            set { this.SetPropertyValue(() => IdentifiedIssueCommand, value); }
        }

        public ICommand OpenResultsCommand
        {
            get { return this.GetPropertyValue(() => OpenResultsCommand); }
            set { this.SetPropertyValue(() => OpenResultsCommand, value); }
        }

        public ICommand UploadCommand
        {
            get { return this.GetPropertyValue(() => UploadCommand); }
            set { this.SetPropertyValue(() => UploadCommand, value); }
        }

        public ICommand IssuesViewCommand
        {
            get { return this.GetPropertyValue(() => IssuesViewCommand); }
            set { this.SetPropertyValue(() => IssuesViewCommand, value); }
        }

        public ICommand ViewlogCommand
        {
            get { return this.GetPropertyValue(() => ViewlogCommand); }
            set { this.SetPropertyValue(() => ViewlogCommand, value); }
        }

        public ICommand ViewResultsCommand
        {
            get { return this.GetPropertyValue(() => ViewResultsCommand); }
            set { this.SetPropertyValue(() => ViewResultsCommand, value); }
        }

        #endregion

        #region Executing commands

        /// <summary>
        /// Despite its name, this handler navigates by publishing NavigateToAborted.
        /// </summary>
        public void ExecuteIssuesViewCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            EventAggregator.PublishMessage(new NavigateToAborted());
        }

        #endregion

        #region CanExecute commands

        public void CanExecuteIssuesViewCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        public void CanExecuteIdentifiedIssueCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        /// <summary>
        /// Evaluated on every command requery, so each check asks the uploader service again
        /// whether an assessment file exists for AssessmentName under the output folder. Upload is
        /// enabled only when it does.
        /// </summary>
        public void CanExecuteUploadCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            bool existFile;
            assessmentBuilder.AssessmentUploaderService.ValidatedAssessmentFile(out existFile, AssessmentName, GetOutputPath());
            eventArgs.CanExecute = existFile;
        }

        public void CanExecuteViewLogCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        public void ExecuteIdentifiedIssueCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            TechnologySelected = sender.ToString();
            EventAggregator.PublishMessage(new NavigateToIdentifiedIssue());
        }

        public void ExecuteUploadCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            UploadAssessmentFile();
        }

        /// <summary>
        /// The log is opened only if it exists, but the notifier's output file is always started
        /// afterwards.
        /// </summary>
        public void ExecuteViewLogCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            var logPath = Path.Combine(GetOutputPath(), "AssessmentLog.txt");
            if (File.Exists(logPath))
            {
                Process.Start(logPath);
            }
            Process.Start(Mobilize.Common.Notifier.NotifierMessageService.InstanceNotifier.OutputFile);
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Always the inverse of IssuesFound. It is computed on each read and has no backing value
        /// of its own.
        /// </summary>
        public bool AnalysisComplete
        {
            get
            {
                return !IssuesFound;
            }
        }

        public string AssessmentDescription
        {
            get { return this.GetPropertyValue(() => AssessmentDescription); }
            set { this.SetPropertyValue(() => AssessmentDescription, value); }
        }

        /// <summary>
        /// Read live from the directory-selection view model, which derives it from the chosen folder.
        /// </summary>
        public string AssessmentName
        {
            get { return ViewModelLocator.SelectDirectoryViewModel.AssessmentName; }
        }

        public bool CannotUpload
        {
            get { return this.GetPropertyValue(() => CannotUpload); }
            set { this.SetPropertyValue(() => CannotUpload, value); }
        }

        public bool CheckReq
        {
            get { return this.GetPropertyValue(() => CheckReq); }
            set { this.SetPropertyValue(() => CheckReq, value); }
        }

        public bool DebugConfiguration
        {
            get { return this.GetPropertyValue(() => DebugConfiguration); }
            set { this.SetPropertyValue(() => DebugConfiguration, value); }
        }

        public bool ExistFileToUpload
        {
            get { return this.GetPropertyValue(() => ExistFileToUpload); }
            set { this.SetPropertyValue(() => ExistFileToUpload, value); }
        }

        /// <summary>
        /// Appends "Assessment" to the fixed results root. For example, a root of C:\out gives
        /// C:\out\Assessment, and this folder holds the ZippedReport and AWLogs subfolders.
        /// </summary>
        public string GetOutputPath()
        {
            return Path.Combine(outputResultsPath, "Assessment");
        }

        /// <summary>
        /// Read live on every access, so it always reflects the folder currently chosen on the
        /// directory-selection page.
        /// </summary>
        public string InputFolder
        {
            get { return ViewModelLocator.SelectDirectoryViewModel.InputFolder; }
        }

        public bool IssuesFound
        {
            get { return this.GetPropertyValue(() => IssuesFound); }
            set { this.SetPropertyValue(() => IssuesFound, value); }
        }

        /// <summary>
        /// True only when the page is not online and no issues were found. For example,
        /// Online=false and IssuesFound=false give Local=true, while Online=true gives
        /// UploadWithoutIssues instead.
        /// </summary>
        public bool Local
        {
            get
            {
                return !Online && !IssuesFound;
            }
        }

        public string Location
        {
            get { return this.GetPropertyValue(() => Location); }
            set { this.SetPropertyValue(() => Location, value); }
        }

        public bool Online
        {
            get { return this.GetPropertyValue(() => Online); }
            set { this.SetPropertyValue(() => Online, value); }
        }

        /// <summary>
        /// Generates the assessment zip from the input folder into the output folder, then asks the
        /// compression utilities for the zip inside ZippedReport. UploadAssessmentFile treats a
        /// null or empty result as having nothing to upload.
        /// </summary>
        public string PreprocessZipFile()
        {
            assessmentBuilder.AssessmentUploaderService.GenerateAssessmentZip(InputFolder, GetOutputPath());
            var zippedFilesPath = Path.Combine(GetOutputPath(), "ZippedReport");
            return assessmentBuilder.CompressFilesUtils.GetZipFile(zippedFilesPath);
        }

        /// <summary>
        /// Builds a new collection from SetupTechnologies on every read, so each binding refresh
        /// queries the result management again.
        /// </summary>
        public ObservableCollection<SourceTechnologiesDetected> ResultsItems
        {
            get
            {
                return new ObservableCollection<SourceTechnologiesDetected>(assessmentBuilder.AssessmentResultManagement.SetupTechnologies());
            }
        }

        public bool Uploaded
        {
            get { return this.GetPropertyValue(() => Uploaded); }
            set { this.SetPropertyValue(() => Uploaded, value); }
        }

        public bool Uploading
        {
            get { return this.GetPropertyValue(() => Uploading); }
            set { this.SetPropertyValue(() => Uploading, value); }
        }

        public string UploadingMessage
        {
            get { return this.GetPropertyValue(() => UploadingMessage); }
            set { this.SetPropertyValue(() => UploadingMessage, value); }
        }

        /// <summary>
        /// Setting this always sets UploadResultsAvailable to the opposite value first. For
        /// example, true here makes UploadResultsAvailable false, which keeps the two flags in
        /// step.
        /// </summary>
        public bool UploadingResults
        {
            get { return this.GetPropertyValue(() => UploadingResults); }
            set
            {
                UploadResultsAvailable = !value;
                this.SetPropertyValue(() => UploadingResults, value);
            }
        }
        public bool InternetConnectionError
        {
            get
            {
                return this.GetPropertyValue(() => InternetConnectionError);
            }
            set
            {
                this.SetPropertyValue(() => InternetConnectionError, value);
            }
        }
        public bool UploadResultsAvailable
        {
            get
            {
                return this.GetPropertyValue(() => UploadResultsAvailable);
            }
            set
            {
                this.SetPropertyValue(() => UploadResultsAvailable, value);
            }
        }

        /// <summary>
        /// True only when online and no issues were found. It is the counterpart of Local.
        /// </summary>
        public bool UploadWithoutIssues
        {
            get
            {
                return Online && !IssuesFound;
            }
        }

        public string SettingUpSolution
        {
            get { return this.GetPropertyValue(() => SettingUpSolution); }
            set { this.SetPropertyValue(() => SettingUpSolution, value); }
        }

        public bool SourceLog
        {
            get { return this.GetPropertyValue(() => SourceLog); }
            set { this.SetPropertyValue(() => SourceLog, value); }
        }

        #endregion

        #region Methods

        #region Private Methods


        /// <summary>
        /// The commands must be registered before the notification wiring below, because that
        /// wiring passes the UploadCommand instance.
        /// </summary>
        public override void Initialize()
        {
            //Commands
            ViewResultsCommand = RegisterCommand(ExecuteViewResultsCommand, CanExecuteViewResultsCommand);
            UploadCommand = RegisterCommand(ExecuteUploadCommand, CanExecuteUploadCommand);
            BrowserCommand = RegisterCommand(ExecuteBrowseCommand, CanExecuteBrowserCommand);
            ViewlogCommand = RegisterCommand(ExecuteViewLogCommand, CanExecuteViewLogCommand);
            AboutCommand = RegisterCommand(ExecuteAboutCommand, CanExecuteAboutCommand);
            IdentifiedIssueCommand = RegisterCommand(ExecuteIdentifiedIssueCommand, CanExecuteIdentifiedIssueCommand);
            OpenResultsCommand = RegisterCommand(ExecuteOpenResultsCommand, CanOpenResultsCommand);
            IssuesViewCommand = RegisterCommand(ExecuteIssuesViewCommand, CanExecuteIssuesViewCommand);

            //Default properties
            SourceLog = true;
            CheckReq = true;
            // Full path of the running wizard assembly.
            Location = Assembly.GetExecutingAssembly().Location;
            UploadingMessage = Assessment.Completed_Uploading;

            //Property changes
            AddPropertyChangedNotification("Busy", UploadCommand);
            AddPropertyChangedNotification(() => Uploaded);
            AddPropertyChangedNotification(() => Uploading);
            AddPropertyChangedNotification(() => CannotUpload);
            AddPropertyChangedNotification(() => SettingUpSolution);
            AddPropertyChangedNotification(() => InternetConnectionError);
            AddPropertyChangedNotification(() => Error);
        }

        /// <summary>
        /// Intentionally empty: the page needs no per-navigation data.
        /// </summary>
        public override void InitializePage(object extraData)
        { }

        /// <summary>
        /// Copies the zipped report into an Assessment folder inside the input folder before
        /// opening that copy in the shell, because the opened path has to exist already. It then
        /// reports a telemetry event naming the input folder, finishes the wizard with false, and
        /// exits.
        /// </summary>
        public void OpenLocalResults()
        {
            FilesManagement filesManagement = new FilesManagement();
            filesManagement.CopyZippedFolder(Path.Combine(GetOutputPath(), "ZippedReport"), Path.Combine(InputFolder, "Assessment"));
            Process.Start(Path.Combine(InputFolder, "Assessment", "ZippedReport"));
            ExecutionData.Instance.Collector.ReportEvent("WizardEvent", new Dictionary<string, string> { { "Value", string.Concat("OpeningLocalZipFile:", InputFolder) } });
            assessmentBuilder.AssessmentUploaderService.FinishAssessmentWizard(outputResultsPath, InputFolder, false);
            EventAggregator.PublishMessage(new ExitApplication());
        }

        /// <summary>
        /// The only caller shown that passes true to the uploader's FinishAssessmentWizard.
        /// OpenLocalResults and UploadAssessmentFile pass false.
        /// </summary>
        internal void FinishAssessmentWizard()
        {
            assessmentBuilder.AssessmentUploaderService.FinishAssessmentWizard(outputResultsPath, InputFolder, true);
        }

        /// <summary>
        /// Looked up from the application resources on every access. The result is null if the
        /// resource is not a WizardViewModelLocator.
        /// </summary>
        WizardViewModelLocator ViewModelLocator
        {
            get
            {
                return Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            }
        }

        /// <summary>
        /// Runs on a background task when started from ExecuteBrowseCommand. If zipping yields a
        /// file, it logs in again using two unsignalled auto-reset events. An empty error leads to
        /// the studio upload, and any other error leads to opening the results locally and showing
        /// a warning. When no zip is produced, the login is skipped and the final check uses
        /// whatever Error already held.
        /// </summary>
        internal void UploadAssessmentFile()
        {
            if (!string.IsNullOrEmpty(PreprocessZipFile()))
            {
                var waitHandle = new WaitHandle[] { new AutoResetEvent(false), new AutoResetEvent(false) };

                Error = assessmentBuilder.AssessmentUploaderService.LoginAgain(waitHandle, ViewModelLocator);
                Array.ForEach(waitHandle, handle => handle.Dispose());
                if (Error.Equals(string.Empty))
                {
                    InternetConnectionError = false;
                    UploadingResults = true;
                    UploadSolutionToStudio();
                }
                else
                {
                    OpenLocalResults();
                    SetWarningInResultsView(Error);
                }
            }
            // Reached after both outcomes. It finishes and exits only when Error is still empty,
            // so a failed upload leaves the page open with its warning.
            if (Error.Equals(string.Empty))
            {
                assessmentBuilder.AssessmentUploaderService.FinishAssessmentWizard(outputResultsPath, InputFolder, false);
                EventAggregator.PublishMessage(new ExitApplication());
            }
        }

        /// <summary>
        /// Any exception from the upload or from opening the solution becomes a warning. Because
        /// that warning makes Error non-empty, UploadAssessmentFile then skips its finish-and-exit
        /// step.
        /// </summary>
        private void UploadSolutionToStudio()
        {
            try
            {
                var mainWindowViewModel = assessmentBuilder.AssessmentUploaderService.UploadMultipleAssessment(assessmentBuilder.StudioServices, AssessmentName, GetOutputPath());
                // Success is decided only by whether the returned SolutionID contains the fixed
                // marker text, and the result overwrites whatever Uploaded value the service set.
                mainWindowViewModel.Uploaded = mainWindowViewModel.SolutionID.Contains("Solutions - Studio Miberia.net");
                Uploaded = mainWindowViewModel.Uploaded;
                CannotUpload = !mainWindowViewModel.Uploaded;
                Uploading = false;
                mainWindowViewModel.InProcess = false;
                assessmentBuilder.AssessmentUploaderService.OpenSolution(assessmentBuilder.StudioServices);
            }
            catch (Exception exception)
            {
                SetWarningInResultsView(exception.Message);
            }
        }

        /// <summary>
        /// Ends the uploading state. Sets UploadingResults to false, which already makes
        /// UploadResultsAvailable true through its setter. The next line sets that flag again
        /// explicitly.
        /// </summary>
        private void SetWarningInResultsView(string message)
        {
            InternetConnectionError = true;
            Error = message;
            Uploading = false;
            UploadingResults = false;
            UploadResultsAvailable = true;
        }

        private void CanExecuteAboutCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        /// <summary>
        /// Enabled only once the output folder exists on disk.
        /// </summary>
        private void CanExecuteBrowserCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = Directory.Exists(GetOutputPath());
        }

        private void CanExecuteViewResultsCommand(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = true;
        }

        private void CanOpenResultsCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = Directory.Exists(GetOutputPath());
        }

        private void ExecuteAboutCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            Process.Start(termOfUse);
        }

        /// <summary>
        /// The wizard's application-data folder is copied into AWLogs under the output folder
        /// before either route zips the results.
        /// </summary>
        private void ExecuteBrowseCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            assessmentBuilder.AssessmentUploaderService.CopyFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mobilize.Net", "AssessmentWizard"), Path.Combine(GetOutputPath(), "AWLogs"));
            // Both an internet connection and stored studio details are required for the upload
            // route. Otherwise the results are zipped and opened locally.
            if (SettingHelper.HasInternetConnection() && SettingHelper.HasStudioInfo())
            {
                // The flags are set on the UI thread before the task starts, so the page shows the
                // uploading state at once and the upload button is disabled through
                // UploadingResults.
                Uploading = true;
                CannotUpload = false;
                UploadingResults = true;
                // Return here so that the local fallback below never runs alongside the upload. An
                // exception thrown inside the task ends in the same warning as a failed upload.
                Task.Factory.StartNew(UploadAssessmentFile).ContinueWith(task => SetWarningInResultsView(task.Exception.InnerException.Message), TaskContinuationOptions.OnlyOnFaulted);
                return;
            }
            PreprocessZipFile();
            OpenLocalResults();
        }

        private void ExecuteOpenResultsCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            // Opens the output folder in the shell.
            Process.Start(GetOutputPath());
        }

        private void ExecuteViewResultsCommand(object sender, ExecutedRoutedEventArgs args)
        {
            // Ends the process at once with exit code 0, without calling FinishAssessmentWizard or
            // publishing ExitApplication.
            Environment.Exit(0);
        }

        #endregion Private Methods

        #endregion Methods
    }
}
