/*
 * Runs an action on a background task. If the action throws, the error is logged and the wizard
 * moves to its Aborted view, marked as an unexpected failure rather than a user cancel.
 */
using Zenletia.AssessmentWizard.Core;
using Mobilize.Common.Notifier;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Zenletia.AssessmentWizard.Utilities
{
    public static class TaskManager
    {
        public static void ExecuteAction(Action functionToRun)
        {
            Task.Factory.StartNew(() => functionToRun.Invoke())
                .ContinueWith(task =>
                {
                    // The continuation runs whether the action succeeded or not, but only a
                    // faulted task carries an Exception, so a successful action leads to nothing
                    // further.
                    if (task.Exception != null)
                    {
                        ManageExecutionException(task.Exception);
                    }
                });
        }

        private static void ManageExecutionException(Exception ex)
        {
            NotifierMessageService.InstanceNotifier.Log(ex.Message, MessageTypes.Error);

            // The view-model locator is looked up among the application resources. Both flags are
            // set before navigating, so they are already in place when the Aborted view comes up.
            WizardViewModelLocator viewModelLocator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            viewModelLocator.AbortedViewModel.UnexpectedError = true;
            viewModelLocator.AbortedViewModel.Cancelled = false;
            viewModelLocator.MainWindowViewModel.NavigationService.NextView(ViewModels.Windows.Aborted);
        }
    }
}
