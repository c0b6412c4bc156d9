/*
 * Handles the file side of an assessment run. It sets up the scanners against an input folder,
 * packs their reports into a zip in the output folder's ZippedReport subfolder, uploads that zip
 * or a zipped log bundle to the online service, and opens the results in the browser with an
 * auto-login link. Output lives in a random temp folder from GenerateOutputAssessmentResultsPath:
 * RunAssessment prepares the scanners that write there, GenerateAssessmentZip packs it, and the
 * upload and finish paths delete the TmpWorkDir scratch data and finally the whole folder. UI
 * state comes from the view-model locator resource, and usage events go to the shared execution
 * data collector.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Services.Interfaces;
using Zenletia.AssessmentWizard.Utilities;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using Zenletia.OnlineUX.APIWrapper;
using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.Prism.Events;
using Microsoft.Win32;
using Mobilize.Assessment.ExecutionManager.Interfaces;
using Mobilize.Common.Assessment;
using Mobilize.Common.Notifier;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Zenletia.AssessmentWizard.Services
{
    internal class AssessmentUploaderService : IAssessmentUploaderService
    {
        #region [[ Constructor ]]
        /// <summary>
        /// The compression and file helpers are created here directly. Only the assessment builder
        /// is supplied from outside; it provides the management service and the scanner loader used
        /// throughout.
        /// </summary>
        readonly ICompressFileUtil compressFileUtils;
        readonly IFilesManagement fileManagement;
        private IAssessmentBuilder assessmentBuilder;

        public AssessmentUploaderService(IAssessmentBuilder assessmentBuilder)
        {
            this.assessmentBuilder = assessmentBuilder;
            this.compressFileUtils = new CompressFileUtil();
            this.fileManagement = new FilesManagement();
        }
        #endregion		
		

        #region [[ Public Methods ]]
        /// <summary>
        /// Verify if the zip has any reports in it.
        /// </summary>
        /// <param name="canExecute">Boolean value to notify is there's something in ZipFile folder to generate a zip out of it</param>
        /// <param name="assessmentName">The assessment name.</param>
        /// <param name="outPutPath">The output path</param>
        public void ValidatedAssessmentFile(out bool canExecute, string assessmentName, string outPutPath)
        {
            // canExecute is true only when GetZipFile finds a zip in ZippedReport and the
            // assessment name is neither null nor empty.
            string outputFolder = Path.Combine(outPutPath, "ZippedReport");
            string zipfile = compressFileUtils.GetZipFile(outputFolder);
            canExecute = !(string.IsNullOrEmpty(zipfile) || string.IsNullOrEmpty(assessmentName));
        }

        /// <summary>
        /// Clean the assessment wizard's resulting folders. By request's nature.
        /// </summary>
        /// <param name="outputResultsPath">The path that contains the output results</param>
        public void CleanAssessmentWizardResults(string outputResultsPath, string inputPath, bool moveAppData = false)
        {
            // Nothing happens if the output folder is already gone. Logs are handled first because
            // MoveAppData also deletes them. Every exception is swallowed, and if the log step
            // throws, the output folder is left in place.
            if (Directory.Exists(outputResultsPath))
            {
                try
                {
                    MoveAppData(inputPath, moveAppData);

                    fileManagement.DeleteDirectory(outputResultsPath);
                   
                }
                catch
                {
                    //Do nothing
                }
            }
        }

        private void MoveAppData(string inputPath, bool moveAppData)
        {
            // With an empty input path, nothing is copied or deleted. Otherwise, when moveAppData
            // is set, the application's log folder under roaming ApplicationData is copied into an
            // AWLogs subfolder of the input folder, named by the current time. The log folder is
            // then deleted in both cases, and only its top-level files survive the copy.
            if (!string.IsNullOrEmpty(inputPath))
            {
                if (moveAppData)
                {
                    CopyFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mobilize.Net", "AssessmentWizard"), Path.Combine(inputPath, "AWLogs", DateTime.Now.ToString("yyyyMMddHHmm")));
                }

                fileManagement.DeleteDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mobilize.Net", "AssessmentWizard"));
            }
        }

        public void CopyFolder(string sourceFolder, string destinationFolder)
        {
            fileManagement.CopyFolder(sourceFolder, destinationFolder);
        }

        public void DeleteTempFiles(String outputPath, bool deleteZip = false)
        {
            // TmpWorkDir is always removed, and ZippedReport only when deleteZip is set; otherwise
            // the second entry is empty. Each folder is deleted on its own with failures
            // swallowed, so one failed delete does not stop the other.
            string zipFile = deleteZip ? Path.Combine(outputPath, "ZippedReport") : string.Empty;
            string[] tempFolders = { Path.Combine(outputPath, "TmpWorkDir"), zipFile };

            foreach (string folder in tempFolders)
            {
                try
                {
                    fileManagement.ForceDeleteDirectory(folder);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Finishs the assessment wizard and calls the clean of the output folder.
        /// </summary>
        /// <param name="outputResultsPath">The output folder</param>
        /// <param name="moveAppData">Setting of boolean to copy logging content into target or output folder</param>
        public void FinishAssessmentWizard(string outputResultsPath, string inputPath, bool moveAppData = false)
        {
            WizardViewModelLocator viewModelLocator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            // Cancelling first stops a running assessment before the folders it works in are
            // deleted.
            if (viewModelLocator.MainWindowViewModel.CurrentPage.Equals(ViewModels.Windows.InProgress))
            {
                this.assessmentBuilder.AssessmentManagementService.Cancel();
            }
            this.CleanAssessmentWizardResults(outputResultsPath, inputPath, moveAppData);
        }

        /// <summary>
        /// Generates the ZIP file from the current assessment results contained in the specified
        /// path.
        /// </summary>
        /// <param name="inputFolder">The input folder</param>
        /// <param name="outPutPath">Output path to store the zip file</param>
        public void GenerateAssessmentZip(String inputFolder, String outPutPath)
        {
            // All TmpWorkDir folders at any depth are collected. Their files are moved into a
            // fresh random folder under the system temp path, outside the output path, so the zip
            // made below does not contain this scratch data. Each folder's files get a subfolder
            // of their own, as two scanners may leave files of the same name, and the temp folder
            // is deleted once the zip is made.
            var files = Directory.EnumerateDirectories(outPutPath, "TmpWorkDir", SearchOption.AllDirectories).ToList();

            var tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            Directory.CreateDirectory(tempDirectory);

            foreach (var item in files)
            {
                var itemDirectory = Directory.CreateDirectory(Path.Combine(tempDirectory, Path.GetRandomFileName())).FullName;
                Directory.GetFiles(item).ForEach(x => File.Move(x, Path.Combine(itemDirectory, Path.GetFileName(x))));
            }

            // The archive name is the input folder's last segment with any .sln removed, plus a
            // timestamp down to the minute. For example, an input ending in MyApp.sln gives
            // Assessment-MyApp-<timestamp>.zip in ZippedReport. The same name without the prefix
            // is passed to Compress as the folder name.
            var folderName = Path.GetFileName(inputFolder).Replace(".sln", string.Empty) + "-" +
                                DateTime.Now.ToString("yyyyMMddHHmm").Replace("/", string.Empty).Replace(":", string.Empty);
            var outputFile = Path.Combine(outPutPath, "ZippedReport", "Assessment-" + folderName + ".zip");
            compressFileUtils.Compress(Path.Combine(outPutPath, "*"), outputFile, folderName);
            fileManagement.DeleteDirectory(tempDirectory);

            // The event is reported only after Compress returns, so it marks a finished zip.
            ExecutionData.Instance.Collector.ReportEvent("WizardEvent",
                                                         new Dictionary<string, string> { { "Value", "ZipFileGenerated" } });
        }

        /// <summary>
        /// Generates the full path to the folder where the results of an assessment will be stored
        /// </summary>
        /// <returns>String that represents the folder where the results of an assessmente will be stored</returns>
        public string GenerateOutputAssessmentResultsPath()
        {
            // Each call creates a new folder with a random name under the system temp path, so
            // callers get a fresh directory that already exists.
            string folderName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folderName);
            return folderName;
        }

        /// <summary>
        /// Logins with username and passsword to the framework.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="viewModelLocator">Instance of WizardViewModelLocator</param>
        /// <returns>String that represents the error indicated by the framework</returns>
        public String LoginAgain(object state, WizardViewModelLocator viewModelLocator)
        {
            // The three-state login result maps to messages: null means the server could not be
            // reached, false means the credentials were rejected, and true gives an empty string.
            bool? validation = viewModelLocator.LoginViewModel.Login();
            if (!validation.HasValue)
            {
                return "Unable to contact server, please click again to generate your reports locally";
            }

            if (!validation.GetValueOrDefault())
            {
                return "Username and password do not match.";
            }

            return string.Empty;
        }

        /// <summary>
        /// Open the solution stored in the framework.
        /// </summary>
        /// <param name="studioServices"></param>
        public void OpenSolution(IStudioServices studioServices)
        {
            ExecutionData.Instance.Collector.ReportEvent("NavigationEvent",
                                new Dictionary<string, string> { { "Value", "RedirectingToStudio" } });
            // The token from the service goes into the report link, so the browser opens already
            // logged in. The usage session is closed before the browser starts.
            var token = studioServices.GenerateAuthHashCode();
            string reportUrl = BuildReportUri(studioServices.GetCurrentHostUrl(), token);
            ExecutionData.Instance.Collector.CloseSession(2000);
            try
            {
                // The URL is first handed to the shell's default handler. If that throws, specific
                // browser executables are tried in turn, and an exception from the last attempt
                // reaches the caller.
                Process.Start(reportUrl);
            }
            catch
            {
                try
                {
                    Process.Start("firefox.exe", reportUrl);
                }
                catch
                {
                    try
                    {
                        Process.Start("chrome.exe", reportUrl);
                    }
                    catch
                    {
                        Process.Start("IExplorer.exe", reportUrl);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the assessment to start the scan
        /// </summary>
        /// <param name="inputFolder">String that represents the input folder containing the code to scan</param>
        /// <param name="outputPath">Output folder to generate the reports</param>
        /// <param name="viewModelLocator">Instance of WizardViewModelLocator</param>
        public void RunAssessment(string inputFolder, string outputPath, WizardViewModelLocator viewModelLocator)
        {
            try
            {
                // The inventory of found files is reported before anything else, so it is logged
                // even if a later step fails.
                this.ReportFoundFiles();
                if (!Directory.Exists(outputPath))
                {
                    Directory.CreateDirectory(outputPath);
                }

                var externalLogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                    "Mobilize.Net", "AssessmentWizard");
                var files = assessmentBuilder.AssessmentManagementService.FilesInventory;
                // Languages are set up from the file inventory before the loader is asked which
                // scanners to run. Each scanner then gets its own AssessmentDTO with a new event
                // aggregator, but the same input, output and log folders.
                assessmentBuilder.AssessmentManagementService.SetupLanguagesInventory(files);
                var assessmentExecs = new List<IAssessmentCoreManager>();
                this.assessmentBuilder.AssessmentLoader.LogScannersStateBeforeExecution();
                var scannersToExecute = this.assessmentBuilder.AssessmentLoader.GetScannersToExecute();
                foreach (var exec in scannersToExecute)
                {
                    var assessment = new AssessmentDTO
                    {
                        InputDirectory = inputFolder,
                        OutputDirectory = outputPath,
                        EventAggregator = new EventAggregator(),
                        FilesInventory = assessmentBuilder.AssessmentManagementService.FilesInventory,
                        LogOutputPath = externalLogPath,
                    };
                    // Only scanners whose SetUp accepts the DTO are kept. The others are dropped
                    // without error and never loaded into the management service.
                    if (exec.SetUp(assessment))
                    {
                        assessmentExecs.Add(exec);
                    }
                }

                this.assessmentBuilder.AssessmentManagementService.LoadAssessments(assessmentExecs);


                // The progress view is filled from the service's Assessments after loading, not
                // from the local list.
                viewModelLocator.ProgressViewModel.LoadAnalyzersDetail(
                    this.assessmentBuilder.AssessmentManagementService.Assessments);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void ReportFoundFiles()
        {
            List<string> foundFiles = new List<string>();
            // Each inventory entry becomes a line of the form key: count files, e.g. an entry
            // keyed .cs with 12 files gives ".cs: 12 files". The lines are joined with CRLF, sent
            // as FoundFilesEvent and logged at Information level.
            this.assessmentBuilder.AssessmentManagementService.FilesInventory.ForEach(x => foundFiles.Add(string.Format("{0}: {1} files", x.Key, x.Value.Count())));

            var eventString = string.Join("\r\n", foundFiles);

            ExecutionData.Instance.Collector.ReportEvent("FoundFilesEvent",
                                        new Dictionary<string, string>() { { "Value", eventString } });

            NotifierMessageService.InstanceNotifier.Log("Found Extensions:\r\n" + eventString, MessageTypes.Information);        
        }

        /// <summary>
        /// Upload the generated zip File, for all of the technology reports. 
        /// </summary>
        /// <param name="studioServices">Instance of studiosevices</param>
        /// <param name="outputPath"></param>
        /// <param name="assessmentName">String that represents the name of the assessment</param>
        /// <returns>Instance of MainWindowViewModel</returns>
        public MainWindowViewModel UploadMultipleAssessment(IStudioServices studioServices, string assessmentName, string outputPath)
        {
            var zippedReportPath = Path.Combine(outputPath, "ZippedReport");
            // The zip is whatever GetZipFile finds in ZippedReport. It is uploaded as <execution
            // ID>.zip, so the uploaded name follows this run's ID and not the local file name.
            String zipFile = compressFileUtils.GetZipFile(zippedReportPath);
            var viewModelLocator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            viewModelLocator.MainWindowViewModel.InProcess = true;
            Guid guid = ExecutionData.Instance.ExecutionID;
            ExecutionData.Instance.Collector.ReportEvent("WizardEvent",
                                                         new Dictionary<string, string> { { "Value", "UploadingFile" } });

            viewModelLocator.MainWindowViewModel.SolutionID = studioServices.UploadMultipleAssessment(string.Format("{0}.zip", guid), zipFile);

            // The service's answer is stored as the solution ID. If it contains the WebException
            // type name, the upload counts as a connection failure and an
            // InvalidOperationException with a retry message is thrown before any temp files are
            // deleted.
            if (viewModelLocator.MainWindowViewModel.SolutionID.Contains("System.Net.WebException"))
            {
                throw new InvalidOperationException("We detected some internet connection problems, please click in the button to try again.");
            }

            // Only TmpWorkDir is removed after an upload; the zip stays because deleteZip keeps
            // its default of false.
            DeleteTempFiles(outputPath);
            return viewModelLocator.MainWindowViewModel;
        }

        /// <summary>
        /// Upload the Log File.
        /// </summary>
        /// <param name="studioServices">Instance of studiosevices</param>
        /// <param name="email">The email of the person that is uploading the file.</param>
        /// <param name="comments">The comments uploading by the person.</param>
        public MainWindowViewModel UploadExecutionIssueReport(IStudioServices studioServices, string email, string comments, string logsPath)
        {
            var viewModelLocator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            // Everything in logsPath is zipped into executionLog.zip in the completion view
            // model's output path, with no folder name passed. The zip is then sent with the email
            // and comments under this run's execution ID.
            string zipFile = Path.Combine(viewModelLocator.CompleteViewModel.GetOutputPath(), "executionLog.zip");
            compressFileUtils.Compress(Path.Combine(logsPath, "*"), zipFile, null);
            ExecutionData.Instance.Collector.ReportEvent("WizardEvent",
                                                        new Dictionary<string, string> { { "Value", "UploadingExecutionIssueReport" } });

            Guid guid = ExecutionData.Instance.ExecutionID;
            MainWindowViewModel mainViewModel = viewModelLocator.MainWindowViewModel;
            studioServices.UploadExecutionIssueReport(guid.ToString(), email, comments, zipFile);
            return mainViewModel;
        }
        #endregion

        #region [[ Private Methods ]]
        /// <summary>
        /// Builds the auto login URL for the given host and token.
        /// </summary>
        /// <param name="url">String that represents the url to build</param>
        /// <param name="token">String that represents the consumer token</param>
        /// <returns>String that represents the built url</returns>
        private static string BuildReportUri(string url, string token)
        {
            // The host URL is joined to the path by plain concatenation, so it must already end
            // with a slash. The token is set through a query collection, whose ToString
            // URL-encodes it, so characters in the token cannot break the query string.
            UriBuilder baseUri = new UriBuilder(url + "Account/AutoLogin");
            var queryToAppend = HttpUtility.ParseQueryString(string.Empty);
            queryToAppend["token"] = token;
            baseUri.Query = queryToAppend.ToString();
            return baseUri.Uri.ToString();
        }
        #endregion
    }
}
