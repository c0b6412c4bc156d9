/*
 * Names each wizard page; the navigation interfaces identify pages and targets by these values.
 */
namespace Zenletia.AssessmentWizard.ViewModels
{
    public enum Windows
    {
        Login,
        TermsAndConditions,
        SelectDirectory,
        ValidateRequirements,
        DependenciesCheck,
        InProgress,
        Completed,
        Issues,
        Aborted,
        Cancelled,
        Exit
    }
}
