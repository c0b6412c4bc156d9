/*
 * Declares the contract for loading the assessment scanners and checking their dependencies and
 * the analyzers' dependencies. It also covers choosing which scanners run, reporting each
 * scanner's status, and logging their state before execution. CheckScannerDependencies gives a
 * single pass or fail, while CheckAnalyzersDependencies lists the individual dependencies.
 */
using System.Collections.Generic;
using Zenletia.AssessmentWizard.DTO;
using Zenletia.AssessmentWizard.Models;
using Mobilize.Assessment.ExecutionManager;
using Mobilize.Assessment.ExecutionManager.Interfaces;
using Mobilize.Assessment.TechnologyDetector;
using Mobilize.Assessment.TechnologyDetector.DTOs;
using Mobilize.Common.Assessment;
using Mobilize.Common.Notifier;

namespace Zenletia.AssessmentWizard.Services.Interfaces
{
    public interface IAssessmentLoader
    {
        List<IAssessmentCoreManager> Scanners { get; }

        void LoadScanners();

        bool CheckScannerDependencies();

        List<IAssessmentCoreManager> GetScannersToExecute();

        List<AnalysisDependency> CheckAnalyzersDependencies();

        IEnumerable<ScannerStatusDTO> GetScannerStatus();

        void LogScannersStateBeforeExecution();
    }
}
