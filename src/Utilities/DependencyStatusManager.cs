/*
 * Maps each DependencyStatus value the wizard displays to its label text, filled once in the
 * constructor.
 */
using Mobilize.Assessment.ExecutionManager.Enums;
using System.Collections.Generic;

namespace Zenletia.AssessmentWizard.Utilities
{
    /// <summary>
    /// Gathers all <see cref="DependencyStatus"/> strings
    /// </summary>
    public class DependencyStatusManager
    {
        /// <summary>
        /// Gets and sets strings relative to <see cref="DependencyStatus"/>
        /// </summary>
        public Dictionary<DependencyStatus, string> DependencyStatusString { get; set; }

        /// <summary>
        /// Only Ready, MissingDependecy and UnableToExecute get entries; looking up any other value
        /// with the indexer throws KeyNotFoundException, and the public setter lets callers replace
        /// the whole map.
        /// </summary>
        public DependencyStatusManager()
        {
            DependencyStatusString = new Dictionary<DependencyStatus, string>();

            DependencyStatusString.Add(DependencyStatus.Ready, "Ready");
            DependencyStatusString.Add(DependencyStatus.MissingDependecy, "Missing dependency");
            DependencyStatusString.Add(DependencyStatus.UnableToExecute, "Unable to execute");
        }
    }
}
