/*
 * Declares the service that runs an assessment. It builds a files inventory from a source path and
 * derives the detected languages from it. It then loads the scanners to run, starts them, and can
 * cancel the run. It holds separate event aggregators for the manager side and the reporter side.
 */
using System.Collections.Generic;
using Mobilize.Assessment.ExecutionManager.Interfaces;
using Mobilize.Assessment.TechnologyDetector.DTOs;
using Microsoft.Practices.Prism.Events;

namespace Zenletia.AssessmentWizard.Services.Interfaces
{
    public interface IAssessmentManagementService
    {
        IEventAggregator EventAggregatorManager { get; set; }
        IEventAggregator EventAggregatorReporter { get; set; }
        int AssessmentCount { get; set; }
        List<IAssessmentCoreManager> Assessments { get; set; }
        Dictionary<string, IEnumerable<string>> FilesInventory { get; set; }
        List<Technology> SourceCodeDetected { get; set; }

        void Cancel();    
        void SetupFilesInventory(string sourcePath);
        /// <summary>
        /// Takes the same dictionary type as FilesInventory, so the inventory built by
        /// SetupFilesInventory can be passed straight in.
        /// </summary>
        void SetupLanguagesInventory(Dictionary<string, IEnumerable<string>> filesInventory);
        bool LoadAssessments(List<IAssessmentCoreManager> assessments);
        void StartAssessment();        
    }
}
