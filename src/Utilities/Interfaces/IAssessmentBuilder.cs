/*
 * Bundles every service the wizard uses behind one object. The view-model locator hands a single
 * instance to all view models, so they share the management, result, upload, file, compression,
 * logging, studio and loader services.
 */
using Zenletia.AssessmentWizard.Services.Interfaces;
using Mobilize.Common.Notifier;
using Zenletia.OnlineUX.APIWrapper;

namespace Zenletia.AssessmentWizard.Utilities.Interfaces
{
    public interface IAssessmentBuilder
    {
        IAssessmentManagementService AssessmentManagementService { get; }
        IAssessmentResultManagement AssessmentResultManagement { get; }
        IAssessmentUploaderService AssessmentUploaderService { get; }
        ICompressFileUtil CompressFilesUtils { get; }
        IFilesManagement FilesManagement { get; }
        IStudioServices StudioServices { get; }
        IExecutionIssueLogger ExecutionIssueLogger { get; }
        IAssessmentLoader AssessmentLoader { get; }
    }
}
