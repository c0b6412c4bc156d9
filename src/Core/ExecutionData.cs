/*
 * Lazily creates one process-wide object that holds a fresh execution GUID and a telemetry
 * collector. The collector posts to a URL built from the host address reported by the locator's
 * studio services. The execution ID is written to the notifier log.
 */
using System;
using System.Windows;
using TeleCollector;
using Mobilize.Common.Notifier;

namespace Zenletia.AssessmentWizard.Core
{
    public class ExecutionData
    {
        private static ExecutionData instance; 

        public TeleCollector.Collector Collector { get; private set; }
        public Guid ExecutionID { get; set; }

        private ExecutionData()
        {
            // The ID must be assigned first, because SetupCollector passes it to the collector
            // constructor.
            this.ExecutionID = Guid.NewGuid();
            SetupCollector();
        }

        public static ExecutionData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ExecutionData();
                }

                return instance;
            }
        }

        public void SetupCollector()
        {
            // If the locator or its services are null, hostApiUri is null and the string becomes
            // just "Telemetry/TelemetryMonitor", which the Uri constructor rejects as relative.
            // The host URL is concatenated directly, so it must end with '/' for the path to be
            // appended correctly.
            var studioServices = (Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator)?.AssessmentBuilder.StudioServices;

            var hostApiUri = studioServices?.GetCurrentHostUrl();

            this.Collector = new TeleCollector.Collector(ExecutionID, new Uri($"{hostApiUri}Telemetry/TelemetryMonitor"), "AssessmentWizardTelemetria");

            NotifierMessageService.InstanceNotifier.Log($"The execution ID is: {ExecutionID}", MessageTypes.INFO);
        }
    }
}
