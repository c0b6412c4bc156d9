/*
 * Describes one detected source technology by name and file extensions. NotSourceCodeDetected is
 * recomputed as the negation of SourceCodeDetected on each read.
 */
using System;
using System.Collections.Generic;

namespace Zenletia.AssessmentWizard.Models
{
    public class SourceTechnologiesDetected
    {
        public string Name { get; set; }
        public List<string> Extensions { get; set; }
        public bool SourceCodeDetected { get; set; }
        public bool NotSourceCodeDetected { get { return !SourceCodeDetected; } }
        public Uri Uri { get; set; }
    }
}
