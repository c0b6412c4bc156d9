/*
 * Moves the wizard to the Login page by setting it as the current page and publishing
 * NavigateToLogin, with no check of which page is current.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Navigation
{
    class LoginPageNavigation : INavigationPage
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IWizardViewModelLocator wizardViewModelLocator;

        /// <summary>
        /// Returned by Navigate, which tells callers the page that was shown.
        /// </summary>
        public Windows Page => Windows.Login;

        public LoginPageNavigation(IEventAggregator eventAggregator, IWizardViewModelLocator wizardViewModelLocator)
        {
            this.eventAggregator = eventAggregator;
            this.wizardViewModelLocator = wizardViewModelLocator;
        }

        public Windows Navigate()
        {
            wizardViewModelLocator.MainWindowViewModel.CurrentPage = Page;
            // Published on the TimePunch aggregator passed in, which is a different type from the
            // Prism aggregators the assessment services use.
            eventAggregator.PublishMessage<NavigateToLogin>(new NavigateToLogin());
            return Page;
        }
    }
}
