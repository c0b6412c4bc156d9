/*
 * Declares the steps after an assessment: running it, copying and cleaning up result folders,
 * zipping and validating the results, and uploading assessments or issue reports through the
 * online studio services. The cleanup and finish steps take an optional flag to move application
 * data, which defaults to false.
 */
using Microsoft.Practices.Prism.Events;
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Messages;
using Zenletia.AssessmentWizard.Properties;
using Zenletia.AssessmentWizard.ViewModels;
using Zenletia.OnlineUX.APIWrapper;

namespace Zenletia.AssessmentWizard.Services.Interfaces
{
    public interface IAssessmentUploaderService
    {
        void CopyFolder(string sourceFolder, string destinationFolder);

        void CleanAssessmentWizardResults(string outputResultsPath, string inputPath, bool moveAppData = false);

        /// <summary>
        /// By default the temporary files are removed but the zip is kept; pass true to delete the
        /// zip as well.
        /// </summary>
        void DeleteTempFiles(string outputPath, bool deleteZip = false);

        void FinishAssessmentWizard(string outputResultsPath, string inputPath, bool moveAppData = false);

        void GenerateAssessmentZip(string inputFolder, string outPutPath);

        string GenerateOutputAssessmentResultsPath();

        string LoginAgain(object state, WizardViewModelLocator viewModelLocator);

        void OpenSolution(IStudioServices studioServices);

        void RunAssessment(string inputFolder, string outputPath, WizardViewModelLocator viewModelLocator);

        /// <summary>
        /// Both upload methods return a main-window view model rather than a status code or a
        /// boolean.
        /// </summary>
        MainWindowViewModel UploadMultipleAssessment(IStudioServices studioServices, string assessmentName,
            string outputPath);

        MainWindowViewModel UploadExecutionIssueReport(IStudioServices studioServices, string email, string comments,
            string logPath);

        /// <summary>
        /// Reports whether the assessment file can proceed through the out parameter instead of a
        /// return value.
        /// </summary>
        void ValidatedAssessmentFile(out bool canExecute, string assessmentName, string outPutPath);
    }
}
