/*
 * Shows the aborted page after an unexpected failure, unless the wizard has already been
 * cancelled. In that case the page, flags and views are left unchanged.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using System.Windows;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Navigation
{
    class AbortedPageNavigation : INavigationPage
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IWizardViewModelLocator wizardViewModelLocator;

        public Windows Page
        {
            get
            {
                return Windows.Aborted;
            }
        }

        public AbortedPageNavigation(IEventAggregator eventAggregator, IWizardViewModelLocator wizardViewModelLocator)
        {
            this.eventAggregator = eventAggregator;
            this.wizardViewModelLocator = wizardViewModelLocator;
        }

        public Windows Navigate()
        {
            // When the wizard is already cancelled, this returns Cancelled instead of Aborted. The
            // navigation service stores that value and ignores every later NextView call.
            if (wizardViewModelLocator.MainWindowViewModel.CurrentPage != Windows.Cancelled)
            {
                this.wizardViewModelLocator.MainWindowViewModel.CurrentPage = Page;
                // These flags tell the aborted view that it is showing an unexpected error and not
                // a user cancellation. Both are set before the view is told to appear.
                wizardViewModelLocator.AbortedViewModel.UnexpectedError = true;
                this.wizardViewModelLocator.AbortedViewModel.Cancelled = false;
                eventAggregator.PublishMessage<NavigateToAborted>(new NavigateToAborted());

                return Page;
            }
            return Windows.Cancelled; 
        }
    }
}
