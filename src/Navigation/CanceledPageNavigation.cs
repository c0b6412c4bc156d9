/*
 * Switches the wizard to the Cancelled page. Navigate sets that page as the main window view
 * model's current page, publishes NavigateToAborted on the shared event aggregator and returns the
 * page shown.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Navigation
{
    class CanceledPageNavigation : INavigationPage
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IWizardViewModelLocator wizardViewModelLocator;

        /// <summary>
        /// The fixed target page, also returned by Navigate.
        /// </summary>
        public Windows Page => Windows.Cancelled;

        public CanceledPageNavigation(IEventAggregator eventAggregator, IWizardViewModelLocator wizardViewModelLocator)
        {
            this.eventAggregator = eventAggregator;
            this.wizardViewModelLocator = wizardViewModelLocator;
        }

        public Windows Navigate()
        {
            // The page is set before the message is published, so subscribers already see the new
            // current page.
            wizardViewModelLocator.MainWindowViewModel.CurrentPage = Page;
            eventAggregator.PublishMessage<NavigateToAborted>(new NavigateToAborted());
            return Page;
        }
    }
}
