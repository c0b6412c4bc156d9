/*
 * Gives the framework kernel one WizardController and one event aggregator. Each getter creates
 * its instance on first access and returns that same instance afterwards. The aggregator comes
 * from the TimePunch library and is separate from the locator's Prism aggregator.
 */
using TimePunch.Metro.Wpf.Controller;
using TimePunch.Metro.Wpf.EventAggregation;

namespace Zenletia.AssessmentWizard.Core
{
    public class WizardKernel : Kernel
    {
        private BaseController controller;
        private EventAggregator eventAggregator;

        public override INavigationController Controller
        {
            get { return controller ?? (controller = new WizardController()); }
        }

        public override IEventAggregator EventAggregator
        {
            get { return eventAggregator ?? (eventAggregator = new EventAggregator()); }
        }
    }
}
