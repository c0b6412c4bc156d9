/*
 * Moves the wizard to the Issues page by setting it on the main window view model, then publishes
 * NavigateToIdentifiedIssue and returns the page it set.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Navigation
{

    class IdentifiedIssuesNavigation : INavigationPage
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IWizardViewModelLocator wizardViewModelLocator;

        /// <summary>
        /// The fixed target page; Navigate always returns it.
        /// </summary>
        public Windows Page => Windows.Issues;

        public IdentifiedIssuesNavigation(IEventAggregator eventAggregator, IWizardViewModelLocator wizardViewModelLocator)
        {
            this.eventAggregator = eventAggregator;
            this.wizardViewModelLocator = wizardViewModelLocator;
        }

        public Windows Navigate()
        {
            wizardViewModelLocator.MainWindowViewModel.CurrentPage = Page;
            // There is no check for the page already being current, so every call publishes the
            // message again.
            eventAggregator.PublishMessage<NavigateToIdentifiedIssue>(new NavigateToIdentifiedIssue());
            return Page;
        }
    }
}
