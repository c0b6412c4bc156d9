/*
 * Summarizes the assessment outcome for one technology. It holds whether results exist and whether
 * issues were found, with NotIssuesFound as the computed negation. It also holds a result text,
 * two URIs and a project count.
 */
using System;

namespace Zenletia.AssessmentWizard.Models
{
    public class AnalizedTechnologies
    {
        public bool AvailableResults { get; set; }
        public bool IssuesFound { get; set; }
        public bool NotIssuesFound { get { return !IssuesFound; } }
        public string Result { get; set; }
        public Uri ResultsPath { get; set; }
        public Uri Tech { get; set; }
        public string Technology { get; set; }
        public int ProjectsFound { get; set; }
    }
}
