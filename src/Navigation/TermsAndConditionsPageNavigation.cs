/*
 * Moves the wizard to the terms-and-conditions page by recording it as current and publishing a
 * navigation message for the views.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Navigation
{
    class TermsAndConditionsPageNavigation : INavigationPage
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IWizardViewModelLocator wizardViewModelLocator;

        public Windows Page
        {
            get
            {
                return Windows.TermsAndConditions;
            }
        }

        public TermsAndConditionsPageNavigation(IEventAggregator eventAggregator, IWizardViewModelLocator wizardViewModelLocator)
        {
            this.eventAggregator = eventAggregator;
            this.wizardViewModelLocator = wizardViewModelLocator;
        }

        public Windows Navigate()
        {
            // The message published for this page is NavigateToAbout. NavigationEvents.cs has no
            // separate terms message, so views handle this page through NavigateToAbout.
            this.wizardViewModelLocator.MainWindowViewModel.CurrentPage = Page;
            eventAggregator.PublishMessage<NavigateToAbout>(new NavigateToAbout());
            return Page;
        }
    }
}
