/*
 * Builds an extension-keyed files inventory and the detected technologies for a source folder,
 * then runs the executable scanners one at a time, each on its own background thread.
 * LoadAssessments fills a stack and calls StartAssessment. Each scanner's state message reaches
 * ReportCurrentAssessmentState, which updates overall progress and calls StartAssessment again, so
 * the chain continues until the stack is empty and FinishAssessment publishes Completed. Progress
 * from the running scanner is scaled, added to the progress already earned and republished on the
 * reporter aggregator. Cancel sets a flag that stops the chain and tears down the current scanner
 * and its thread.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Services.Interfaces;
using Zenletia.AssessmentWizard.Utilities;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Microsoft.Practices.Prism.Events;
using Mobilize.Assessment.ExecutionManager.Interfaces;
using Mobilize.Assessment.TechnologyDetector;
using Mobilize.Assessment.TechnologyDetector.DTOs;
using Mobilize.Common.Notifier;
using Mobilize.Common.Notifier.EventMessages;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace Zenletia.AssessmentWizard.Services
{
    public class AssessmentManagementService : IAssessmentManagementService
    {
        private readonly IAssessmentBuilder assessmentBuilder;
        /// <summary>
        /// Holds the pending scanners; StartAssessment pops one per call, so the last one pushed
        /// runs first.
        /// </summary>
        private readonly Stack<IAssessmentCoreManager> assessmentStack;
        /// <summary>
        /// Never cleared once set, so this instance cannot start another run after Cancel.
        /// </summary>
        private bool executionIsCancelled;

        public AssessmentManagementService(AssessmentBuilder assessmentBuilder, IEventAggregator reporter)
        {
            this.assessmentBuilder = assessmentBuilder;
            assessmentStack = new Stack<IAssessmentCoreManager>();
            // Starts empty; LoadAssessments replaces it with the scanners that will actually run.
            Assessments = new List<IAssessmentCoreManager>();
            EventAggregatorReporter = reporter;
            // This is only the initial value; RegisterAssessmentEvents replaces it with each
            // running scanner's own aggregator.
            EventAggregatorManager = NotifierMessageService.InstanceNotifier.EventAggregator;
        }

        /// <summary>
        /// The divisor for every progress calculation; LoadAssessments sets it to the number of
        /// executable scanners.
        /// </summary>
        public int AssessmentCount { get; set; }

        public List<IAssessmentCoreManager> Assessments { get; set; }

        public IEventAggregator EventAggregatorManager { get; set; }
        public IEventAggregator EventAggregatorReporter { get; set; }

        public Dictionary<string, IEnumerable<string>> FilesInventory { get; set; }

        public List<Technology> SourceCodeDetected { get; set; }

        /// <summary>
        /// The overall percentage earned by the scanners finished so far, not counting the running
        /// one.
        /// </summary>
        public int Progress { get; private set; }

        /// <summary>
        /// Counts the scanners started and is incremented before each thread start, so when the
        /// state handler runs it already includes the scanner that just ended.
        /// </summary>
        private int AssessmentProcessed { get; set; }

        private IAssessmentCoreManager CurrentAssessment { get; set; }

        private Thread CurrentAssessmentThread { get; set; }

        public void Cancel()
        {
            // The flag is set before anything else, so a state message that arrives during
            // teardown neither updates progress nor starts the next scanner.
            executionIsCancelled = true;
            try
            {
                ExecutionData.Instance.Collector.ReportEvent("WizardEvent",
                    new Dictionary<string, string> {
                {"Value","Cancelled" }
                    });
                if (CurrentAssessment != null)
                {
                    CurrentAssessment.Cancel();
                }
                if (CurrentAssessmentThread != null)
                {
                    // Aborting raises ThreadAbortException in the worker, and SafeExecution's
                    // catch block also handles it.
                    CurrentAssessmentThread.Abort();
                }

            }
            catch (Exception e)
            {
                string message = $"Problem canceling the execution of the Core {CurrentAssessment?.ProductName}, message: {e.Message}";
                NotifierMessageService.InstanceNotifier.Log(message, MessageTypes.Error);
            }
        }


        public void SetupFilesInventory(string sourcePath)
        {
            // Collects every file under the folder and its subfolders as full paths; the count
            // goes into the usage event before the files are grouped.
            var totalOfFiles = Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories).ToList();

            ExecutionData.Instance.Collector.ReportEvent("WizardEvent",
                new Dictionary<string, string> {
                {"Value",$"TotalOfFiles-{totalOfFiles.Count}" }
                    });

            SetupFilesInventory(totalOfFiles);
        }

        /// <summary>
        /// Prepares the assessments list to be loaded.
        /// </summary>
        /// <param name="assessments">The assessments.</param>
        /// <returns></returns>
        public bool LoadAssessments(List<IAssessmentCoreManager> assessments)
        {
            // Scanners whose CanExecute returns false are dropped without a message; only the log
            // line below shows which ones remain.
            foreach (var a in assessments)
            {
                if (a.CanExecute())
                    assessmentStack.Push(a);
            }
            // A list built from a stack enumerates in pop order, so Assessments is the reverse of
            // the input. Example: input A, B, C, all executable, gives Assessments C, B, A, and C
            // runs first.
            Assessments = new List<IAssessmentCoreManager>(assessmentStack);
            AssessmentCount = assessmentStack.Count;

            string list = String.Join(", ", assessmentStack.Select(a => a.ProductName));
            NotifierMessageService.InstanceNotifier.Log("Assessments to be executed for this analysis: " + list, MessageTypes.Info);

            // Runs synchronously, so when there is nothing to execute, FinishAssessment publishes
            // Completed before this method returns false.
            StartAssessment();

            return AssessmentCount > 0;
        }


        public void StartAssessment()
        {
            // Leftover TaskRunner processes are killed before every start, including the final
            // call that finds the stack empty.
            CleanupAssessmentEnvironment();

            // After Cancel the chain stops here without calling FinishAssessment, so Completed is
            // not published.
            if (executionIsCancelled)
                return;
     
            if (assessmentStack.Count == 0)
            {
                FinishAssessment();
                return;
            }

            CurrentAssessment = assessmentStack.Pop();

            // Handlers are attached before the thread starts, so no progress or state message from
            // the scanner is missed.
            RegisterAssessmentEvents(CurrentAssessment);

            /*
             The safe execution is necessary because a thread cannot get the 
             exceptions that happens in another thread
             */
            CurrentAssessmentThread = new Thread(() => SafeExecution());


            NotifierMessageService.InstanceNotifier.Log("Starting execution of " + CurrentAssessment.ProductName + " assessment", MessageTypes.Info);
            ExecutionData.Instance.Collector.ReportEvent("CoreEvent",
                new Dictionary<string, string> {
                    {"Value",$"Starting-{CurrentAssessment.ProductName}" }
                });
            // Example: with three scanners this reads 1 while the first one runs, and its state
            // message then sets Progress to 33.
            AssessmentProcessed = AssessmentProcessed + 1;
            CurrentAssessmentThread.Start();
            NotifierMessageService.InstanceNotifier.Log("Execution started of " + CurrentAssessment.ProductName + " assessment", MessageTypes.Info);
        }

        /// <summary>
        /// Handle the communication of the execution progress of the Core.
        /// </summary>
        /// <param name="currentAssessment"></param>
        private void RegisterAssessmentEvents(IAssessmentCoreManager currentAssessment)
        {
            // Subscriptions go to this scanner's aggregator, and none are removed when the next
            // scanner starts.
            EventAggregatorManager = currentAssessment.EventAggregator;

            /*Updates the progress of the current Core*/
            EventAggregatorManager.GetEvent<PercentageProgressMessage>().Subscribe(ReportCurrentAnalysisProgress);
            
            /*Listen for the change of the Core Status.*/
            EventAggregatorManager.GetEvent<ExecutionStateMessage>().Subscribe(ReportCurrentAssessmentState);
        }

        private void SafeExecution()
        {
            try
            {
                // Runs on the worker thread; every exception, including an abort from Cancel, is
                // caught here.
                CurrentAssessment.RunAssessment();

            }
            catch
            {
                // After a five-second pause, Error is published on the reporter aggregator rather
                // than on the scanner's own aggregator, unless the run was cancelled.
                Thread.Sleep(5000);
                if (!executionIsCancelled)
                    EventAggregatorReporter.GetEvent<ExecutionStateMessage>().Publish(ProgressState.Error, MessageTypes.Info);
            }
        }

        public void SetupLanguagesInventory(Dictionary<string, IEnumerable<string>> filesInventory)
        {
            // A new detector is created on every call, and SourceCodeDetected is replaced, not
            // merged.
            var technologyDetector = new TechnologyDetector(filesInventory);
            technologyDetector.LoadTechnologies();
            SourceCodeDetected = technologyDetector.SourceCodeDetected;

        }

        private void FinishAssessment()
        {
            NotifierMessageService.InstanceNotifier.Log("Assessment Wizard execution ended", MessageTypes.Info);
            ExecutionData.Instance.Collector.ReportEvent("WizardEvent",
                new Dictionary<string, string> {
                {"Value","ExecutionCompleted" }
                    });
            // 100 is published here explicitly because ReportCurrentAnalysisProgress never
            // forwards a value of 100.
            EventAggregatorReporter.GetEvent<PercentageProgressMessage>().Publish(100);
            EventAggregatorReporter.GetEvent<ExecutionStateMessage>().Publish(ProgressState.Completed, MessageTypes.Info);
        }

        private void CleanupAssessmentEnvironment()
        {
            // Matches by exact process name. Kill throws when the process has already exited or
            // access is denied, and such failures are ignored. Each kill is followed by a
            // one-second pause.
            foreach (var p in Process.GetProcesses().Where(p => p.ProcessName == "TaskRunner"))
            {
                try
                {
                    p.Kill();
                    Thread.Sleep(1000);
                }
                catch (Exception)
                {

                }
            }
        }

        private void ReportCurrentAnalysisProgress(int currentAnalysisProgress)
        {
            // A scanner's report of 100 is ignored because its completion is counted through the
            // state message instead.
            if (currentAnalysisProgress != 100)
            {
                // Integer division scales the scanner's share. Example: two scanners with Progress
                // 50 after the first, and a current report of 40, give 50 + 40 / 2 = 70.
                int globalProgress = Progress + (currentAnalysisProgress / AssessmentCount);

                ReportGlobalProgress(globalProgress);
            }
        }

        private void ReportCurrentAssessmentState(ProgressState state)
        {
            // Idle is not an ending state; every other state, Error included, is treated as the
            // end of the current scanner.
            if (state == ProgressState.Idle || executionIsCancelled)
                return;

            // Example: two of four scanners started gives 0.5 and sets Progress to 50.
            double processedPercentage = (double)AssessmentProcessed / (double)AssessmentCount;
            Progress = (int)(100 * processedPercentage);
            ReportGlobalProgress(Progress);
            CurrentAssessment.FinishAssessment();
            if (state == ProgressState.Error)
            {
                ExecutionData.Instance.Collector.ReportEvent("CoreEvent",
                    new Dictionary<string, string> {
                        {"Value",$"Error during execution-{CurrentAssessment.ProductName}" }
                        });
                NotifierMessageService.InstanceNotifier.Log("An error had ocurred during the execution of the Scanner " + CurrentAssessment.ProductName, MessageTypes.Info);
            }
            else
            {
                ExecutionData.Instance.Collector.ReportEvent("CoreEvent",
                    new Dictionary<string, string> {
                        {"Value",$"Finishing-{CurrentAssessment.ProductName}" }
                        });
                NotifierMessageService.InstanceNotifier.Log("Ending execution of " + CurrentAssessment.ProductName + " assessment", MessageTypes.Info);
            }
            // Starting the next scanner here is what keeps the sequence going.
            StartAssessment();
        }

        private void ReportGlobalProgress(int progress)
        {
            EventAggregatorReporter.GetEvent<PercentageProgressMessage>().Publish(progress);
        }


        private void SetupFilesInventory(List<string> totalOfFiles)
        {
            // Keys are lowercased extensions, so a.CS and b.cs share the key .cs; each value holds
            // that group's full paths.
            FilesInventory = totalOfFiles.GroupBy(x => Path.GetExtension(x).ToLower()).ToDictionary(x => x.Key.ToLower(), x => x.ToList().AsEnumerable());
        }
    }
}
