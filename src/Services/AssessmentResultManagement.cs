/*
 * Turns the detection results held by the assessment management service into
 * SourceTechnologiesDetected items for display, and keeps the converted list for later sorting.
 * SetupResultsItems must run first, because SetupTechnologies reads the list it stores, and that
 * list stays null until then.
 */
using Zenletia.AssessmentWizard.Models;
using Zenletia.AssessmentWizard.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Zenletia.AssessmentWizard.Services
{
    /// <summary>
    /// Service in charge of manage the wizard results.
    /// </summary>
    public class AssessmentResultManagement : IAssessmentResultManagement
    {
        #region [[ Public Methods ]]
        /// <summary>
        /// Gets or sets a SourceTechnologiesDetected object
        /// </summary>
        public List<SourceTechnologiesDetected> SourceTechnologiesDetected{ get; set; }

        public ObservableCollection<SourceTechnologiesDetected> SetupResultsItems(IAssessmentManagementService assessmentManagementService)
        {
            List<SourceTechnologiesDetected> sourceTechnologiesDetected = new List<SourceTechnologiesDetected>();
            // Each entry's Uri string is parsed into a System.Uri here, so one malformed value
            // throws UriFormatException and no items are stored.
            assessmentManagementService.SourceCodeDetected.
                                        ForEach(l => sourceTechnologiesDetected.Add(new SourceTechnologiesDetected()
                                        {
                                            Name = l.Name,
                                            SourceCodeDetected = l.SourceCodeDetected,
                                            Extensions = l.Extensions,
                                            Uri = new System.Uri(l.Uri)
                                        }));

            SourceTechnologiesDetected = sourceTechnologiesDetected;

            // The observable collection is a new container over the same item objects, so adding
            // or removing items in it does not change the stored list.
            return new ObservableCollection<SourceTechnologiesDetected>(sourceTechnologiesDetected);
        }

        public List<SourceTechnologiesDetected> SetupTechnologies()
        {
            // Orders by SourceCodeDetected, highest first, in a new list; the stored list keeps
            // its order.
            return this.SourceTechnologiesDetected.OrderByDescending(x => x.SourceCodeDetected).ToList();
        }
        #endregion
    }
}
