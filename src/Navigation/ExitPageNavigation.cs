/*
 * Sets the Exit page as current and publishes ExitApplication on the wizard's event aggregator,
 * returning that page.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Navigation
{
    class ExitPageNavigation : INavigationPage
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IWizardViewModelLocator wizardViewModelLocator;

        public Windows Page => Windows.Exit;

        /// <summary>
        /// Leaves both fields null; Navigate needs an instance built with the two-argument
        /// constructor.
        /// </summary>
        public ExitPageNavigation()
        {
        }

        public ExitPageNavigation(IEventAggregator eventAggregator, IWizardViewModelLocator wizardViewModelLocator)
        {
            this.eventAggregator = eventAggregator;
            this.wizardViewModelLocator = wizardViewModelLocator;
        }

        public Windows Navigate()
        {
            wizardViewModelLocator.MainWindowViewModel.CurrentPage = Page;
            // Published after the page change, so the Exit page is current when subscribers handle
            // the message.
            eventAggregator.PublishMessage<ExitApplication>(new ExitApplication());
            return Page;
        }
    }
}
