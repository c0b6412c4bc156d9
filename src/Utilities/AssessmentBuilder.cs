/*
 * Acts as the wizard's central service locator. Each property creates its service on first access
 * and returns that same instance afterwards, so everyone holding this builder shares one file
 * manager, loader, uploader and so on. AssessmentManagementService, AssessmentUploaderService and
 * AssessmentLoader receive the builder itself, letting them reach sibling services through it. The
 * management service also gets the event aggregator passed to the constructor. Nothing is created
 * in the constructor, so a service that is never used is never constructed.
 */
using Zenletia.AssessmentWizard.Services;
using Zenletia.AssessmentWizard.Services.Interfaces;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Zenletia.OnlineUX.APIWrapper;
using Microsoft.Practices.Prism.Events;

namespace Zenletia.AssessmentWizard.Utilities
{
    public class AssessmentBuilder : IAssessmentBuilder
    {
        /// <summary>
        /// Only handed on to AssessmentManagementService; the constructor is its only source.
        /// </summary>
        readonly IEventAggregator eventAggregator;
        IAssessmentManagementService assessmentManagementService;
        IAssessmentResultManagement assessmentResultManagement;
        IAssessmentUploaderService assessmentUploaderService;
        ICompressFileUtil compressFileUtil;
        IFilesManagement filesManagement;
        IStudioServices studioServices;
        IExecutionIssueLogger executionIssueLogger;
        IAssessmentLoader assessmentLoader;

        public AssessmentBuilder(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
        }


        public IAssessmentManagementService AssessmentManagementService
        {
            get {
                if (assessmentManagementService == null)
                    assessmentManagementService = new AssessmentManagementService(this, eventAggregator);
                return assessmentManagementService;
            }
        }

        public IAssessmentResultManagement AssessmentResultManagement
        {
            get
            {
                if (assessmentResultManagement == null)
                    assessmentResultManagement = new AssessmentResultManagement();
                return assessmentResultManagement;
            }
        }
        public IAssessmentUploaderService AssessmentUploaderService
        {
            get
            {
                if (assessmentUploaderService == null)
                    assessmentUploaderService = new AssessmentUploaderService(this);
                return assessmentUploaderService;
            }
        }

        public ICompressFileUtil CompressFilesUtils
        {
            get
            {
                if (compressFileUtil == null)
                    compressFileUtil = new CompressFileUtil();
                return compressFileUtil;
            }
        }

        public IFilesManagement FilesManagement
        {
            get
            {
                if (filesManagement == null)
                    filesManagement = new FilesManagement();
                return filesManagement;
            }
        }

        public IStudioServices StudioServices
        {
            get
            {
                if (studioServices == null)
                    studioServices = new StudioServices();
                return studioServices;
            }
        }

        /// <summary>
        /// The same logger instance is returned each time, but every Log call still reads and
        /// rewrites its target file.
        /// </summary>
        public IExecutionIssueLogger ExecutionIssueLogger
        {
            get
            {
                if (executionIssueLogger == null)
                    executionIssueLogger = new ExecutionIssueLogger();

                return executionIssueLogger;
            }
        }

        public IAssessmentLoader AssessmentLoader
        {
            get
            {
                // Passing the builder rather than single services lets the loader ask for services
                // lazily, in whatever order it needs them.
                if (assessmentLoader == null)
                    assessmentLoader = new AssessmentLoader(this);
                return assessmentLoader;
            }
        }
    }
}
