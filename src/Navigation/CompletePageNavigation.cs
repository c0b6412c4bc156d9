/*
 * Moves the wizard to the Completed page once per visit. The first call sets the current page,
 * publishes NavigateToCompleted and clears the busy flag; repeated calls while the wizard is
 * already on that page only return it.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Navigation
{

    internal class CompletePageNavigation : INavigationPage
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IWizardViewModelLocator wizardViewModelLocator;

        public Windows Page => Windows.Completed;

        public CompletePageNavigation(IEventAggregator eventAggregator, IWizardViewModelLocator wizardViewModelLocator)
        {
            this.eventAggregator = eventAggregator;
            this.wizardViewModelLocator = wizardViewModelLocator;
        }

        public Windows Navigate()
        {
            // Guards against repeated calls, so NavigateToCompleted is not published twice and
            // InProcess is left unchanged.
            if (wizardViewModelLocator.MainWindowViewModel.CurrentPage == Page)
            {
                return Page;
            }

            wizardViewModelLocator.MainWindowViewModel.CurrentPage = Page;
            eventAggregator.PublishMessage<NavigateToCompleted>(new NavigateToCompleted());
            // Cleared after the message is published, marking the wizard as no longer processing.
            wizardViewModelLocator.MainWindowViewModel.InProcess = false;
            return Page;
        }
    }
}
