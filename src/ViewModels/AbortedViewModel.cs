/*
 * Backs the aborted page, shown after an unexpected error, a cancelled run or a failed upload. The
 * flags tell the page which of these happened and ErrorMessage what to show. The page lets the user
 * open the wizard's log, send an issue report with an optional e-mail and comments, together with
 * the wizard's log folder, to the studio, or close the wizard.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Microsoft.Practices.Prism.Events;
using Mobilize.Common.Notifier;
using TimePunch.Metro.Wpf.ViewModel;

namespace Zenletia.AssessmentWizard.ViewModels
{
    /// <summary>
    /// View model of the aborted page. Its state sits in ViewModelBase's property store and is read
    /// and written through GetPropertyValue and SetPropertyValue, each given a lambda that names
    /// the property.
    /// </summary>
    public class AbortedViewModel : ViewModelBase
    {
        private readonly IAssessmentBuilder assessmentBuilder;

        /// <summary>
        /// Only the assessment builder is kept; the send report command uses its uploader service
        /// and studio connection.
        /// </summary>
        public AbortedViewModel(IEventAggregator eventAggregator, IAssessmentBuilder assessmentBuilder)
            : base(null)
        {
            this.assessmentBuilder = assessmentBuilder;
        }

        public bool UnexpectedError
        {
            get { return GetPropertyValue(() => UnexpectedError); }
            set { SetPropertyValue(() => UnexpectedError, value); }
        }

        public bool Cancelled
        {
            get { return GetPropertyValue(() => Cancelled); }
            set { SetPropertyValue(() => Cancelled, value); }
        }

        /// <summary>
        /// False after a send succeeds and true after one fails; after a failure ErrorMessage holds
        /// the exception message.
        /// </summary>
        public bool CannotUpload
        {
            get { return GetPropertyValue(() => CannotUpload); }
            set { SetPropertyValue(() => CannotUpload, value); }
        }

        public string ErrorMessage
        {
            get { return GetPropertyValue(() => ErrorMessage); }
            set { SetPropertyValue(() => ErrorMessage, value); }
        }

        /// <summary>
        /// Email and Comments are passed to the upload as they stand, with no check on them here.
        /// </summary>
        public string Email
        {
            get { return GetPropertyValue(() => Email); }
            set { SetPropertyValue(() => Email, value); }
        }

        public string Comments
        {
            get { return GetPropertyValue(() => Comments); }
            set { SetPropertyValue(() => Comments, value); }
        }

        public ICommand ViewLogCommand
        {
            get { return GetPropertyValue(() => ViewLogCommand); }
            set { SetPropertyValue(() => ViewLogCommand, value); }
        }

        public ICommand SendReportCommand
        {
            get { return GetPropertyValue(() => SendReportCommand); }
            set { SetPropertyValue(() => SendReportCommand, value); }
        }

        public ICommand CancelCommand
        {
            get { return GetPropertyValue(() => CancelCommand); }
            set { SetPropertyValue(() => CancelCommand, value); }
        }

        /// <summary>
        /// The commands are created here rather than in the constructor, so the page gets them only
        /// once Initialize has run.
        /// </summary>
        public override void Initialize()
        {
            ViewLogCommand = RegisterCommand(ExecuteViewLogCommand, CanExecuteCommand);
            SendReportCommand = RegisterCommand(ExecuteSendReportCommand, CanExecuteCommand);
            CancelCommand = RegisterCommand(ExecuteCancelCommand, CanExecuteCommand);
        }

        /// <summary>
        /// Shared by all three commands, which are therefore always enabled.
        /// </summary>
        private void CanExecuteCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        private void ExecuteViewLogCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            // Process.Start on a file path opens the file with the program that the shell
            // associates with its type.
            Process.Start(NotifierMessageService.InstanceNotifier.OutputFile);
        }

        /// <summary>
        /// A failed send is logged and shown on the page through CannotUpload and ErrorMessage.
        /// </summary>
        private void ExecuteSendReportCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            try
            {
                // The whole log folder under the roaming application data, for example
                // C:\Users\<user>\AppData\Roaming\Mobilize.Net\AssessmentWizard, is handed to the
                // uploader, not only the log file.
                var logsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mobilize.Net", "AssessmentWizard");
                assessmentBuilder.AssessmentUploaderService.UploadExecutionIssueReport(assessmentBuilder.StudioServices, Email, Comments, logsPath);
                // Resets the flag, so a retry that succeeds hides the earlier failure;
                // ErrorMessage keeps its old text.
                CannotUpload = false;
            }
            catch (Exception exception)
            {
                // Only the message is logged, not the stack trace.
                NotifierMessageService.InstanceNotifier.Log(exception.Message, MessageTypes.Error);
                CannotUpload = true;
                ErrorMessage = exception.Message;
            }
        }

        /// <summary>
        /// Closing is left to the main window's view model, reached through the ViewModelLocator
        /// application resource.
        /// </summary>
        private void ExecuteCancelCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            (Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator).MainWindowViewModel.ExecuteCloseCommand();
        }
    }
}
