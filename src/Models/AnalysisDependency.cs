/*
 * Holds one row of dependency-check results: the dependency, the analyzer needing it, its status,
 * details and a URI.
 */
using System;

namespace Zenletia.AssessmentWizard.Models
{
    public class AnalysisDependency
    {
        public string DependencyName { get; set; }
        public string Dependency { get; set; }
        public string Analyzer { get; set; }
        public string Details { get; set; }
        public string Status { get; set; }
        public Uri Uri { get; set; }
    }
}
