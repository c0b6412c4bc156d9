/*
 * Holds the state and settings for one assessment run around an AssessmentOutput and checks that
 * run before it starts. Several properties read and write persisted settings through SettingHelper
 * on every access, so their values are not cached here. Detector callbacks are forwarded to the
 * shared tracking helper by severity. ChangePathsForSnapshot redirects the output and the
 * solution-related tasks into a per-solution folder and then triggers a canonical rescan. IsValid
 * runs a chain of checks that stops at the first failure and tells the user why in a message box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Xml.Serialization;

using ZenleTia.VBUMigration.UAppOutputFileContent.Org.Webservices.Dtodefs;
using Zenletia.OnlineUX.APIWrapper;
using Mobilize.Assessment;
using Mobilize.Assessment.TechnologyDetector;
using Mobilize.Assessment.TechnologyDetector.Entities;
using Mobilize.Assessment.TechnologyDetector.Handlers;
using Mobilize.Common.Assessment;
using Mobilize.Common.Notifier;
using System.Diagnostics.CodeAnalysis;
using Zenletia.AssessmentWizard.Core;
using Zenletia.OnlineUX.APIWrapper.DTOs;
using Zenletia.AssessmentWizard.Properties;

using TimePunch.Metro.Wpf.Controller;
using TimePunch.Metro.Wpf.ViewModels;
using Mobilize.Common.Notifier.DTOs;
using Mobilize.Common.Core;
using Zenletia.AssessmentWizard.Service;
using File = System.IO.File;
using Directory = System.IO.Directory;


namespace Zenletia.AssessmentWizard.ViewModels
{
    /// <summary>
    /// Class to package the code projects where the assessment will be executed. 
    /// This class is going to be created from the file location and once the sources 
    /// have been packed. The results xml will be returned as a bool value.
    /// </summary>
    public sealed partial class AssessmentBuilder : Notifier.PropertyChanged, IHandlerEvents
    {
        #region Constructor

        /// <summary>
        /// Studio services are created here only when studio information, an internet connection
        /// and the internet studio preference are all present; otherwise this constructor leaves
        /// StudioServices unassigned.
        /// </summary>
        public AssessmentBuilder()
        {
            Assessment = new AssessmentOutput();

            if (CanConnectToLiveAndUpload && PreferenceSetting.UseInternetStudioServices)
            {
                this.StudioServices = new WizardServices(); 
            }
        }

        #endregion

        //Added for Studio services integration/Oudated
        public string MTCode
        {
            // This and MTUserKey re-read persisted settings on every access, so a changed setting
            // is seen at once.
            get { return SettingHelper.LoadSetting("manageTogetherCode"); }
        }

        /// <remarks>Added for Studio services integration</remarks>
        public string MTUserKey
        {
            get { return SettingHelper.LoadSetting("manageTogetherUserId"); }
        }
        public CancellationTokenSource TokenSource { get; set; }

        /// <summary>
        /// Cancels the previous token source before replacing it, so work still watching the old
        /// token is told to stop and only the new source governs the next run. The first call just
        /// creates a source.
        /// </summary>
        public void Initialize()
        {
            if (TokenSource != null)
            {
                TokenSource.Cancel();
            }
            TokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// checking for assessment service and online mode
        /// </summary>
        /// <returns>boolean result</returns>
        /// <remarks>Added for Studio services integration</remarks>
        public bool CanConnectToLiveAndUpload
        {
            get
            {
                // True only when studio information exists and an internet connection is reported.
                // The connectivity check is skipped when studio information is missing.
                return SettingHelper.HasStudioInfo() &&
                       SettingHelper.HasInternetConnection();
            }
        }
       
        // Id for the Boilerplate at Studio Service
        // If this is different than -1, then a development was added to the proper Solution and should be excluded from analysis
        public int BoilerPlateModelId { get; set; }

        #region Public Properties

        /// <summary>
        /// List of targets that want to be supported by the assessment detector. 
        /// This is useful for custom/enhaced assessments 
        /// </summary>
        public ICollection<string> TargetsToDetect { get; set; }

        /// <summary>
        /// When true, IsValidTarget passes without requiring any detected platform to be selected.
        /// </summary>
        public bool TargetPlatformsNotSelected { get; set; }

        /// <summary>
        /// The path where the source is located.
        /// </summary>
        public FilePath LocalFilePath { get; set; }

        /// <summary>
        /// If this is true then the source code came from a zip file.
        /// </summary>
        public bool SourceWasZipped
        {
            // Derived: true whenever MainSourceZip holds a non-empty string. SourceWasDownloaded
            // works the same way with MainSourceDownloaded.
            get { return !string.IsNullOrEmpty(this.MainSourceZip); }
        }

        public bool SourceWasDownloaded
        {
            get { return !string.IsNullOrEmpty(this.MainSourceDownloaded); }
        }

        /// <summary>
        /// Buils from the internal physical path from the RemoteStorage in the preference settings.
        /// </summary>
        public string GetRemoteDirectorypath
        {
            // Returns the current selected IIS from UI
            set
            {
                // Written straight to the ConverterOutput setting and reloaded by the getter, so
                // this property has no backing field.
                SettingHelper.SaveSetting("ConverterOutput", value);
            }
            get
            {
                return SettingHelper.LoadSetting("ConverterOutput");
            }
        }
        
        #region Studio Integration
        /// <summary>
        /// this property is to check if you come with a string finished in comamnd
        /// Added for Studio services integration/Oudated
        /// </summary>
        /// <returns>Query string of file path</returns>
        /// <remarks>Added for Studio services integration</remarks>
        public string QueryStringHandler
        {
            get
            {
                // Returns null when there is no current application, when the percentId property
                // is absent, null or not a string, or when reading it throws; otherwise returns
                // the stored string.
                try
                {
                    var App = Application.Current;
                    if (App != null &&
                        App.Properties.Contains("percentId") &&
                        App.Properties["percentId"] != null)
                    {
                        return App.Properties["percentId"] as string;
                    }
                    else
                    {
                        return null;
                    }                    
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// this property is to check if you come with a string finished in comamnd
        /// Added for Studio services integration/Oudated
        /// </summary>
        /// <returns>Query string of file path</returns>
        /// <remarks>Added for Studio services integration</remarks>
        public string QueryStringHandlerFilePath
        {
            get
            {
                // Same lookup as QueryStringHandler, for the percentPathId application property.
                try
                {
                    var App = Application.Current;

                    if (App != null &&
                        App.Properties.Contains("percentPathId") &&
                        App.Properties["percentPathId"] != null)
                    {
                        return App.Properties["percentPathId"] as string;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Added for Studio services integration
        /// </summary>
        /// <remarks>Added for Studio services integration</remarks>
        public bool? UseCachedArtifact { private get; set; }

        /// <summary>
        /// Added for Studio services integration
        /// </summary>
        /// <remarks>Added for Studio services integration</remarks>
        public bool? LocalOutputActive { private get; set; }
        /// <summary>
        /// Added for Studio services integration
        /// </summary>
        /// <remarks>Added for Studio services integration</remarks>
        public bool? AnalyzeExternalDefinitions
        {
            set
            {
                // The setter needs a value, because assigning null makes value.Value throw. The
                // getter parses the stored text: true is stored as True and read back as true, and
                // a missing or non-boolean setting makes Boolean.Parse throw.
                SettingHelper.SaveSetting(Resources.OOREF, value.Value.ToString());
            }
            get
            {
                return Boolean.Parse(SettingHelper.LoadSetting(Resources.OOREF));
            }
        }
        #endregion
        //If this is empty under normal conditions we shouldn't do a checking for a already compile assessment.
        public bool IsAlreadyCompiled { get; set; }

        
        /// <summary>
        /// Checkbox selection to know if the analysis is going to compile with local references. 
        /// This will affect the czech report because the or report is not going to show external calls
        /// </summary>
        /// <remarks>This only will be set after the scan has finished</remarks>
        public bool? OfflineCompilationOption { get; set; }
        
        /// <summary>
        /// Defines if the source tree should be flatten
        /// </summary>
        public bool FlatSourceTree { get; set; }

        //Original File Type, Before any Zipping/downloading
        public string SelectedSourceType { get; set; }

        /// <summary>
        /// Object containing all the needed data to compile an Assessment.
        /// </summary>
        public AssessmentOutput Assessment { get; set; }

        public string ReportPath { get; set; }
        #endregion

        #region Private Members
        private IAssessment m_AssesslibManager;
        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Only the AssessmentOutput is released, and nothing happens when it is null.
            if (Assessment != null)
            {
                Assessment.Dispose();
            }
        }
        #endregion

        #region Implementailon of IHandlerEvents

        /// <summary>
        /// To notify the current framework for the action that is being taken into account.
        /// </summary>
        /// <param name="Message">The text to be appended to the view</param>
        public void OnLog(string Message)
        {
            // Detector callbacks map one-to-one to tracking severities: OnLog to Information,
            // OnWarning to Warning and OnError to Error.
            ExecutionData.Instance.trackingHelper.Track(MessageTypes.Information, Message);
        }

        /// <summary>
        /// To notify the current framework for the warning that took place
        /// </summary>
        /// <param name="Message">The text of the warning message</param>
        public void OnWarning(string Message)
        {
            ExecutionData.Instance.trackingHelper.Track(MessageTypes.Warning, Message);
        }

        public void OnError(string Message)
        {
            ExecutionData.Instance.trackingHelper.Track(MessageTypes.Error, Message);
        }


        #endregion

        #region Assessment Manager
        /// <summary>
        /// Set the data needed in the Visualiztion Management System
        /// </summary>
        /// <param name="data"></param>
        public void SetAppData(UAppOutputFileContent data)
        {
            // Replaces any earlier details instead of merging with them.
            Assessment.AssessmentDetails = data;
        }
        #endregion

        #region Archiver
        public bool CopySolution { get; set; }

        /// <summary>
        /// Moves the run into a folder named after the solution under the current output. Example:
        /// with Output C:\out and SolutionName App, Output becomes C:\out\App. When internet studio
        /// services are off, the solution path becomes C:\out\App\App. Otherwise it is the
        /// solution's original full path, or C:\out\sourcecode when that is empty. The task entries
        /// are then pointed at this path and a canonical rescan is started.
        /// </summary>
        public void ChangePathsForSnapshot()
        {
            SolutionPath orignialSolutionPath = this.Assessment.Solution;
            DirectoryInfo originalOutput = new DirectoryInfo(this.Assessment.Output);

            // DirectoryInfo only normalises the path; no folder is created here.
            DirectoryInfo newTemp = new DirectoryInfo(
                    Path.Combine(originalOutput.FullName, orignialSolutionPath.SolutionName)
                );

            // Copy mode follows the internet studio preference: when it is off, the solution is
            // expected inside the new per-solution folder.
            bool copySolution = !PreferenceSetting.UseInternetStudioServices;

            this.Assessment.Output = newTemp.FullName;

            string newSolutionPath;
            if (copySolution)
            {
                newSolutionPath = Path.Combine(newTemp.FullName, orignialSolutionPath.SolutionName);
            }
            else
            {
                newSolutionPath = orignialSolutionPath.OrginalFullPath;

                if (String.IsNullOrEmpty(newSolutionPath))
                {
                    // With no original path, any existing sourcecode folder under the old output
                    // is removed recursively first.
                    newSolutionPath = Path.Combine(originalOutput.FullName, @"sourcecode");
                    if (Directory.Exists(newSolutionPath))
                    {
                        Directory.Delete(newSolutionPath, true);
                    }
                }
            }
            this._containerDirectory = newTemp.FullName;
            
           
            //Change the Open Command Path with the new folder.
            var openSolution = this.Assessment.Configuration.Find(i => i.TaskId == AssessmentTaskTypes.OpenSolution);
            // Tasks absent from the configuration are skipped. Only OpenSolution gets a new Value;
            // the other two tasks get a new WorkingPath.
            if (openSolution != null)
                openSolution.Value = newSolutionPath;

            //Change the DependencyDetection Command Path with the new folder.
            var dependencyDetection = this.Assessment.Configuration.Find(i => i.TaskId == AssessmentTaskTypes.DependencyDetection);
            if (dependencyDetection != null)
                dependencyDetection.WorkingPath = newSolutionPath;

            //If the ProjectReferenceCompiling step is still there do it, if not don't.
            var reactContainer = this.Assessment.Configuration.Find(i => i.Name == AssessmentTaskTypes.ProjectReferenceCompiling);
            if (reactContainer != null)
            {
                reactContainer.WorkingPath = newSolutionPath;                
            }

            // Runs after the paths are updated. Because HandleCanonicalScan is async void, this
            // method returns without waiting for the rescan.
            HandleCanonicalScan(true);
        }
        #region Canonical Scan

        /// <summary>
        /// Acts only when the solution's original path contains canonical in any letter case: an
        /// existing folder there is deleted with its contents, and then the assessment rescans it.
        /// If the deletion fails because files are in use or access is denied, the user is told and
        /// no rescan happens. An empty path does nothing.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Uri.IsWellFormedUriString(System.String,System.UriKind)", Justification = "Not being in a valid Uri just means that it is a local path so it doesn't need to be a exception.")]
        private async void HandleCanonicalScan(bool isNew = false)
        {
            string solutionPath = Assessment.Solution.OrginalFullPath;
            if (String.IsNullOrEmpty(solutionPath))
            {
                return;
            }
            if (solutionPath.ToLower().Contains("canonical"))
            {
                if (Directory.Exists(solutionPath))
                {
                    try
                    {
                        Directory.Delete(solutionPath, true);
                    }
                    catch (IOException)
                    {
                        MessageBox.Show("Solution is open " + solutionPath);
                        return;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        MessageBox.Show("No access to the folder " + solutionPath);
                        return;
                    }
                }

                await Assessment.CanonicalScanAsync();
            }
        }
        #endregion

        public bool IsArchivingSnapshot { get; set; }
        public bool IsOnlyArchivingSnapshot { get; set; }
        public string ArchiveSanpshotPath { get; set; }

        /// <summary>
        /// Always valid when not archiving. Otherwise it fails when only a snapshot is wanted and
        /// no path is given, or when the path is empty or its parent folder does not exist; for
        /// example, C:\snap\a.zip needs C:\snap.
        /// </summary>
        private bool IsValidArchiveSnapshot
        {
            get
            {
                if (this.IsArchivingSnapshot)
                {
                    if (this.IsOnlyArchivingSnapshot && String.IsNullOrEmpty(ArchiveSanpshotPath))
                        return false;

                    if (String.IsNullOrEmpty(ArchiveSanpshotPath) || !Directory.Exists(Path.GetDirectoryName(ArchiveSanpshotPath)))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// True only when the solution has a DirPath and a symbols subfolder exists there. Invalid
        /// paths and I/O or access errors all count as false instead of propagating.
        /// </summary>
        private bool HasSymbolDir
        {
            get
            {
                try
                {
                    if (Assessment.Solution != null && !string.IsNullOrEmpty(Assessment.Solution.DirPath))
                    {
                        return Directory.Exists(Path.Combine(Assessment.Solution.DirPath, "symbols"));
                    }
                    return false;
                }
                catch (ArgumentException)
                {
                    return false;
                }
                catch (IOException)
                {
                    return false;
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
                catch (NotSupportedException)
                {
                    return false;
                }
            }
        }

        private bool IsValidTarget
        {
            get
            {
                // Passes in three cases: the caller flagged that no platform was selected, no
                // platforms were detected at all, or at least one detected platform is selected.
                // It fails only when platforms were detected, none is selected and the flag is
                // off.
                bool somethingIsAlreadySelected = TargetPlatformsNotSelected || !Assessment.TargetPlatformsDetected.Any();
                return somethingIsAlreadySelected || Assessment.TargetPlatformsDetected.Any(c => c.Selected);
            }
        }

        /// <summary>
        /// To validate the data before being send.
        /// </summary>
        /// <returns>
        /// True 
        /// </returns>
        public bool IsValid()
        {
            // A missing user session fails with no message, before any of the checks that do show
            // one.
            if (ExecutionData.Instance.UserSessionID == null)
            {
                return false;
            }
            
            return this.IsValid(Assessment.Solution);
        }

        private bool IsValid(SolutionPath solutionPath)
        {
            // Checks run in order and stop at the first failure, each showing its own message:
            // target selection, assessment name (only when source is persisted), session, then the
            // path and compilation checks.
            if (false == IsValidTarget)
            {
                MessageBox.Show(Assessment.No_Target_Platform_Selected);
                return false;
            }

            if (Assessment.SkipSourcePersistence == false && string.IsNullOrEmpty(Assessment.Name))
            {
                MessageBox.Show(string.Format("Assessment name cannot be empty."));
                return false;
            }

            // Fails only when both the assessment's own session id and the user session are
            // missing.
            if (String.IsNullOrEmpty(Assessment.SessionId) && ExecutionData.Instance.UserSessionID == null)
            {
                MessageBox.Show(string.Format("SessionID cannot be empty. Please try to login again."));
                return false;
            }
            return IsValid(solutionPath, IsAlreadyCompiled);
        }

        private bool IsValid(SolutionPath solutionPath, bool isAlreadyCompiled)
        {
            string fullPath = solutionPath.FullPath;
            // The solution path must be non-empty before any other check runs.
            if (string.IsNullOrEmpty(fullPath))
            {
                MessageBox.Show(string.Format("Solution path cannot be empty"));
                return false;
            }

            // Both branches return false; only the wording differs for snapshot-only runs.
            if (this.IsValidArchiveSnapshot == false)
            {
                string message = "The snapshot path is invalid";
                if (this.IsOnlyArchivingSnapshot)
                {
                    MessageBox.Show(string.Format(message));
                }
                else
                {
                    MessageBox.Show(string.Format("{0}.\nThis is going to be skipped.",message));
                }
                return false;
            }

            if (!isAlreadyCompiled)
            {
                // Reference compilation is prepared only when some detected platform needs it, the
                // solution is neither .NET nor Mono, and it has no reference folder or external
                // references path.
                if (Assessment.TargetPlatformsDetected.Any(x => x.ReferenceCompile))
                {
                    if (!Assessment.IsDotnetOrMonoSolution 
                        && !Assessment.HasReferenceFolder && string.IsNullOrEmpty(Assessment.ExternalReferencesPath))
                    {
                        // DirPath is filled from the compilation path before HasSymbolDir is read,
                        // so the symbols check can use that fallback folder.
                        if (Assessment.Solution.DirPath == null)
                        {
                            Assessment.Solution.DirPath = Assessment.CodeCompilationPathUsedForAnalysis;
                        }

                        if (HasSymbolDir)
                        {
                            // The references-libraries folder is created under the compilation
                            // path only when a symbols folder exists; CreateDirectory does nothing
                            // if the folder already exists.
                            Directory.CreateDirectory(Path.Combine(Assessment.CodeCompilationPathUsedForAnalysis, Resources.ReferencesLibrariesDir));
                        }

                        //Because we know that more folders can be added here:
                        FileInfo fi = new FileInfo(Assessment.ExecutableFullName);
                        // CompilationPath becomes the folder of the executable; for example,
                        // C:\bin\app.exe gives C:\bin.
                        Assessment.CompilationPath = fi.DirectoryName;

                        MessageBox.Show(string.Format("The following project will be analyzed base on the information in the source, this may take a while.\nsolution=\"{0}\"", fullPath));
                    }
                }

                // Whether or not reference compilation was prepared, a DependencyDetection task
                // with a working path is required here.
                var compilationOption = GetCommand(AssessmentTaskTypes.DependencyDetection);
                if (compilationOption == null || String.IsNullOrEmpty(compilationOption.WorkingPath))
                {
                    MessageBox.Show(string.Format("Compilation output directory must be selected."));
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Per-solution container folder, set by ChangePathsForSnapshot.
        /// </summary>
        private string _containerDirectory;
        #endregion
    }
}
