/*
 * Moves the wizard to the requirements-validation step. It shows the progress view, marks the main
 * view model as busy, sets a setup message, and runs the validation on a thread-pool task so
 * Navigate returns at once. If that task faults, its continuation logs the error and asks the
 * shared navigation service for the aborted page. The returned page value is what the navigation
 * service stores as its current page.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using System;
using System.Threading.Tasks;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Navigation
{
    class ValidateRequirementsPageNavigation : INavigationPage
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IWizardViewModelLocator wizardViewModelLocator;

        public Windows Page
        {
            get
            {
                return Windows.ValidateRequirements;
            }
        }

        public ValidateRequirementsPageNavigation(IEventAggregator eventAggregator, IWizardViewModelLocator wizardViewModelLocator)
        {
            this.eventAggregator = eventAggregator;
            this.wizardViewModelLocator = wizardViewModelLocator;
        }

        public Windows Navigate()
        {
            // The progress view is shown here, before validation starts. ProgressPageNavigation
            // checks for CurrentPage being ValidateRequirements so that it does not publish the
            // same message a second time.
            eventAggregator.PublishMessage<NavigateToProgress>(new NavigateToProgress());
            this.wizardViewModelLocator.MainWindowViewModel.CurrentPage = Page;
            this.wizardViewModelLocator.MainWindowViewModel.InProcess = true;
            wizardViewModelLocator.ProgressViewModel.SettingUpMessage = "Validating requirements...";

            Task.Factory.StartNew(() =>
            {       
                wizardViewModelLocator.ProgressViewModel.ValidateRequirements();
              
            }).ContinueWith(task => 
            {
                if (task.Exception !=  null)
                {
                    ManageExecutionException(task.Exception);
                }
            });

            return Page;
        }

        /// <summary>
        /// The exception passed in is the task's AggregateException, so the logged text is its
        /// top-level message. Setting CurrentPage back to this page first means
        /// AbortedPageNavigation sees a value other than Cancelled and goes on to show the aborted
        /// page.
        /// </summary>
        private void ManageExecutionException(Exception ex)
        {
            wizardViewModelLocator.MainWindowViewModel.CurrentPage = this.Page;

            Mobilize.Common.Notifier.NotifierMessageService.InstanceNotifier.Log(ex.Message, Mobilize.Common.Notifier.MessageTypes.ERROR);
            (System.Windows.Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator).
                MainWindowViewModel.NavigationService.NextView(Windows.Aborted);
        }
    }
}
