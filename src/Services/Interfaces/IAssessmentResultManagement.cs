/*
 * Declares how the detected source technologies are collected and turned into an observable list
 * for display, taking the assessment service's state as input.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Zenletia.AssessmentWizard.Models;

namespace Zenletia.AssessmentWizard.Services.Interfaces
{
    public interface IAssessmentResultManagement
    {
        List<SourceTechnologiesDetected> SourceTechnologiesDetected { get; set; }
        ObservableCollection<SourceTechnologiesDetected> SetupResultsItems(IAssessmentManagementService assessmentManagementService);
        List<SourceTechnologiesDetected> SetupTechnologies();
    }
}
