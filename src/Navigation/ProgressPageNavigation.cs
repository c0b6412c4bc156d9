/*
 * Starts the assessment run and shows its progress. The progress message is published only when
 * the wizard is not coming from requirement validation. The page is marked busy and current, and
 * the dependencies view is opened first when warnings should appear beside progress. RunAssessment
 * then runs on a thread-pool task and Navigate returns at once. A faulted run is logged and
 * redirected to the aborted page through the navigation service that the application resource
 * locator exposes.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using Mobilize.Common.Notifier;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Navigation
{
    class ProgressPageNavigation : INavigationPage
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IWizardViewModelLocator wizardViewModelLocator;

        public Windows Page
        {
            get
            {
                return Windows.InProgress;
            }
        }

        public ProgressPageNavigation(IEventAggregator eventAggregator, IWizardViewModelLocator wizardViewModelLocator)
        {
            this.eventAggregator = eventAggregator;
            this.wizardViewModelLocator = wizardViewModelLocator;
        }

        public Windows Navigate()
        {
            // ValidateRequirementsPageNavigation has already published NavigateToProgress when it
            // was the previous page, so the view is announced here only when arriving from any
            // other page.
            if (wizardViewModelLocator.MainWindowViewModel.CurrentPage != Windows.ValidateRequirements)
            {
                eventAggregator.PublishMessage<NavigateToProgress>(new NavigateToProgress());
            }

            this.wizardViewModelLocator.MainWindowViewModel.InProcess = true;
            this.wizardViewModelLocator.MainWindowViewModel.CurrentPage = Page;
            wizardViewModelLocator.ProgressViewModel.SettingUpMessage = "Getting Started";

            // Dispatcher.Invoke runs the call on the UI thread and waits for it to return. The
            // dependencies view is therefore opened before the assessment task is started.
            if (wizardViewModelLocator.DependenciesCheckViewModel.ShowWarningsInProgressView)
            {
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    wizardViewModelLocator.DependenciesCheckViewModel.OpenDependenciesCheckView();
                }));
            }

            Task.Factory.StartNew(() =>
            {
                wizardViewModelLocator.ProgressViewModel.RunAssessment();
            }).ContinueWith(task => 
            {
                if (task.Exception != null)
                {
                    ManageExecutionException(task.Exception);
                }
            }, TaskContinuationOptions.OnlyOnFaulted);

            return Page;
        }

        /// <summary>
        /// Resetting CurrentPage to this page keeps AbortedPageNavigation from treating the wizard
        /// as cancelled, so the aborted page is shown.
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
