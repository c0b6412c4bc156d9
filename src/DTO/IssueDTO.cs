/*
 * Carries one reported issue: a sequence number, code, name, description, stack trace and
 * technology, plus a severity typed by the notifier library's ExceptionSeverity.
 */
using Mobilize.Common.Notifier;

namespace Zenletia.AssessmentWizard.DTO
{
    public class IssueDTO
    {
        public int IssueNumber { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public ExceptionSeverity Severity { get; set; }
        public string Stacktrace { get; set; }
        public string Technology { get; set; }
    }
}
