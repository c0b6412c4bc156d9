/*
 * Moves the wizard to the folder-selection step. Navigate records the page on the main view model
 * and then publishes NavigateToSelectDirectory for subscribed views. It returns this page's value
 * for the navigation service to store.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Navigation
{
    class SelectDirectoryPageNavigation : INavigationPage
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IWizardViewModelLocator wizardViewModelLocator;

        public Windows Page
        {
            get
            {
                return Windows.SelectDirectory;
            }
        }

        public SelectDirectoryPageNavigation(IEventAggregator eventAggregator, IWizardViewModelLocator wizardViewModelLocator)
        {
            this.eventAggregator = eventAggregator;
            this.wizardViewModelLocator = wizardViewModelLocator;
        }

        public Windows Navigate()
        {
            // CurrentPage is set before the message goes out, so subscribers that react to it
            // already see the new page.
            this.wizardViewModelLocator.MainWindowViewModel.CurrentPage = Page;
            eventAggregator.PublishMessage<NavigateToSelectDirectory>(new NavigateToSelectDirectory());
            return Page;
        }
    }
}
