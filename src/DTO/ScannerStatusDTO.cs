/*
 * Holds a scanner's name and readiness. NotReady is always the negation of Ready.
 */
namespace Zenletia.AssessmentWizard.DTO
{
    public class ScannerStatusDTO
    {
        public string Name { get; set; }
        public bool Ready { get; set; }
        public bool NotReady { get { return !Ready; } }
    }
}
