/*
 * Routes every wizard page change. The constructor builds one handler per Windows value, and all
 * handlers share the same event aggregator and view-model locator. NextView reports a telemetry
 * event, looks up the handler and calls its Navigate. It then stores the page value the handler
 * returns. Once that stored value is Cancelled, later requests are still reported but no handler
 * runs.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.ViewModels;
using System.Collections.Generic;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Navigation
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Holds the page value returned by the last handler. It starts at the enum's default value
        /// until the first NextView call.
        /// </summary>
        private Windows currentPage;

        public NavigationService(IEventAggregator eventAggregator, IWizardViewModelLocator wizardViewModelLocator)
        {
            // Each handler is created once here and reused for every later request to its page.
            this.Views = new Dictionary<Windows, INavigationPage>()
            {
                { Windows.Login , new LoginPageNavigation(eventAggregator, wizardViewModelLocator) },
                { Windows.SelectDirectory, new SelectDirectoryPageNavigation(eventAggregator, wizardViewModelLocator)},
                { Windows.ValidateRequirements, new ValidateRequirementsPageNavigation(eventAggregator, wizardViewModelLocator)},
                { Windows.InProgress, new ProgressPageNavigation(eventAggregator, wizardViewModelLocator) },
                { Windows.DependenciesCheck, new DependenciesCheckPageNavigation(eventAggregator, wizardViewModelLocator) },
                { Windows.Completed, new CompletePageNavigation(eventAggregator, wizardViewModelLocator) },
                { Windows.Issues, new IdentifiedIssuesNavigation(eventAggregator, wizardViewModelLocator)},
                { Windows.TermsAndConditions, new TermsAndConditionsPageNavigation(eventAggregator, wizardViewModelLocator) },
                { Windows.Aborted, new AbortedPageNavigation(eventAggregator, wizardViewModelLocator) },
                { Windows.Cancelled, new CanceledPageNavigation(eventAggregator, wizardViewModelLocator) },
                { Windows.Exit, new ExitPageNavigation(eventAggregator, wizardViewModelLocator) }
            };
        }

        private Dictionary<Windows, INavigationPage> Views { get; set; }

        public void NextView(Windows windows)
        {
            // The event is reported before the cancellation check, so requests that are ignored
            // are still counted.
            ExecutionData.Instance.Collector.ReportEvent("NavigationEvent", new Dictionary<string, string>{{ "Value", windows.ToString() } });
            if (currentPage != Windows.Cancelled)
            {
                INavigationPage page = null;
                // The value passed in must have an entry in Views. Otherwise TryGetValue leaves
                // page null and the Navigate call throws NullReferenceException.
                this.Views.TryGetValue(windows, out page);
                // The stored value is whatever the handler returns, which can differ from the page
                // requested. For example, NextView(Windows.Aborted) while the main view model is
                // on Cancelled stores Cancelled, and navigation stops from then on.
                currentPage = page.Navigate();
            }
        }
    }
}
