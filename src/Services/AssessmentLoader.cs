/*
 * Loads one code-analysis scanner per configured path, each built over the shared files inventory,
 * and answers questions about how ready they are. The scanner list is created lazily on first
 * access to Scanners, so the management service's files inventory must already be set up before
 * any other member here is used. CheckScannerDependencies asks every scanner to load its
 * assessment and combines the results. The remaining methods read each scanner's Status and
 * Requirements to pick the runnable ones, build dependency rows, or log and report the problems
 * found.
 */
using Zenletia.AssessmentWizard.DTO;
using Zenletia.AssessmentWizard.Models;
using Zenletia.AssessmentWizard.Services.Interfaces;
using Zenletia.AssessmentWizard.Utilities;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Mobilize.Assessment.ExecutionManager.Enums;
using Mobilize.Assessment.ExecutionManager.Factory;
using Mobilize.Assessment.TechnologyDetector;
using Mobilize.Assessment.TechnologyDetector.Enums;
using Mobilize.Common.Assessment.Model;
using Mobilize.Common.Notifier;
using System;
using System.Collections.Generic;
using System.Linq;

using IAssessmentCoreManager = Mobilize.Assessment.ExecutionManager.Interfaces.IAssessmentCoreManager;

namespace Zenletia.AssessmentWizard.Services
{
    public class AssessmentLoader : IAssessmentLoader
    {
        /// <summary>
        /// Gives access to the management service, whose FilesInventory is handed to every scanner
        /// when it is loaded.
        /// </summary>
        private IAssessmentBuilder assessmentBuilder;
        /// <summary>
        /// Read once in the constructor; LoadScanners creates one scanner per entry, in this order.
        /// </summary>
        private List<string> scannersPath;

        /// <summary>
        /// Null until Scanners is first read or LoadScanners is called.
        /// </summary>
        private List<IAssessmentCoreManager> scanners;

        public AssessmentLoader(IAssessmentBuilder assessmentBuilder)
        {
            this.assessmentBuilder = assessmentBuilder;
            scannersPath = Core.Utils.GetScannersPath();
        }

        public List<IAssessmentCoreManager> Scanners
        {
            get
            {
                // Every public method reads Scanners, so whichever of them runs first triggers
                // loading.
                if (scanners == null)
                {
                    LoadScanners();
                }
                return scanners;
            }
            private set
            {
                scanners = value;
            }
        }

        /// <summary>
        /// Load the scanners.
        /// </summary>
        public void LoadScanners()
        {
            // Calling this again replaces the whole list with fresh instances, and any status held
            // by the previous ones is dropped.
            Scanners = scannersPath.Select(s => AssessmentCoreFactory.Instance.LoadAssessmentCoreManager(s, assessmentBuilder.AssessmentManagementService.FilesInventory)).ToList();
        }

        /// <summary>
        /// Get the scanners that can be executed, this means scanners that do not have missing requirements be a warning or error state.
        /// </summary>
        /// <returns>Returns the available scanners to be executed.</returns>
        public List<IAssessmentCoreManager> GetScannersToExecute()
        {
            // Only Ready counts; Missing, Unknown, NotApplicable and every other state are
            // excluded.
            return Scanners.Where(s => s.Status == ScannerStatus.Ready).ToList();
        }

        /// <summary>
        /// Check all the scanners dependencies
        /// </summary>
        /// <returns>Returns if the scanners all scanner can be executed or not.</returns>
        public bool CheckScannerDependencies()
        {
            bool status = true;
            Scanners.ForEach(s =>
            {
                // LoadAssessment is called before status is read, so every scanner is loaded even
                // after an earlier one returned false; with the operands swapped, short-circuiting
                // would skip the rest. Example: results true, false, true give false, and all
                // three were called. An empty list gives true.
                status = s.LoadAssessment() && status;
            });
            return status;
        }

        /// <summary>
        /// Check all the scanners dependencies
        /// </summary>
        /// <returns>Returns the scanners requirements status.</returns>
        public List<AnalysisDependency> CheckAnalyzersDependencies()
        {
            var resultList = new List<AnalysisDependency>();
            Scanners.ForEach(s =>
            {
                // Scanners whose status is NotApplicable contribute no rows.
                resultList.AddRange(GetScannerAnalysisDependencies(s));
            });
            return resultList;

        }

        /// <summary>
        /// Logs the scanners state before execution.
        /// </summary>
        public void LogScannersStateBeforeExecution()
        {
            // A scanner can be in both lists, so it gets the potential-analysis warning and also
            // its requirement entries.
            var potentialAnalysis = Scanners.Where(s => s.CodeAnalysisDetection == SourceCodeDetection.Potential).ToList();
            var notified = Scanners.Where(s => s.Status == ScannerStatus.Missing || s.Status == ScannerStatus.Unknown).ToList();

            potentialAnalysis.ForEach(p =>
            {
                ReportPotencialAnalysis(p);
            });

            notified.ForEach(s =>
            {
                // One warning per requirement of the scanner, not only the failing ones.
                s.Requirements.ForEach(r =>
                {
                    LogScanners(s, r);

                });
            });
        }

        private void ReportPotencialAnalysis(IAssessmentCoreManager p)
        {
            string message = $@"--------------------------------------------------------------------------------
We detected a POTENCIAL source code analysis of the {p.ProductName} Scanner.
{p.GetPotencialAnalysisMessage()}
--------------------------------------------------------------------------------";
            NotifierMessageService.InstanceNotifier.Log(message, MessageTypes.Warning);
        }

        private void LogScanners(IAssessmentCoreManager scanner, Requirement requirement)
        {
            string message = $@"We detected some issues trying to execute {scanner.ProductName} Scanner.
ScannerStatus: {scanner.Status}
Requirement Details:
Name:{requirement.Name},
Title:{requirement.RequirementTitle},
Value:{requirement.Value},
Required:{requirement.Required},
Status: {requirement.Status},
--------------------------------------------------";

            // The usage event is sent only for Missing; Unknown scanners are logged without it.
            if (scanner.Status == ScannerStatus.Missing)
                Core.ExecutionData.Instance.Collector.ReportEvent("MissingRequirementsEvent", new System.Collections.Generic.Dictionary<string, string>{
                { "Value", scanner.ProductName }
            });
            NotifierMessageService.InstanceNotifier.Log(message, MessageTypes.Warning);
        }

        private List<AnalysisDependency> GetScannerAnalysisDependencies(IAssessmentCoreManager s)
        {
            List<AnalysisDependency> result = new List<AnalysisDependency>();
            if (s.Status != ScannerStatus.NotApplicable)
            {
                // Builds one row per requirement, labelled with the scanner's product name. The
                // help link is parsed with the Uri constructor, so a null or malformed value
                // throws and ends the whole CheckAnalyzersDependencies call.
                result.AddRange( s.Requirements.Select(r => new AnalysisDependency
                {
                    Analyzer = s.ProductName,
                    DependencyName = r.Name,
                    Dependency = r.RequirementTitle,
                    Status = r.Status,
                    Uri = new Uri(r.HelpLink)
                }).ToList());
            }
            return result;
        }

        public IEnumerable<ScannerStatusDTO> GetScannerStatus()
        {
            // This is a deferred query that is evaluated each time it is enumerated, so it
            // reflects the scanners' status at that moment, not at the time of the call.
            return Scanners
                .Where(s => s.Status != ScannerStatus.NotApplicable)
                .Select(s => new ScannerStatusDTO
                {
                    Name = s.ProductName,
                    Ready = s.Status == ScannerStatus.Ready
                });
        }
    }

}
