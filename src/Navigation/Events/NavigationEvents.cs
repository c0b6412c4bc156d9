/*
 * Empty marker classes used as message types with the event aggregator. None carries data; only
 * the type tells subscribers which view to show or which action to take.
 */
namespace Zenletia.AssessmentWizard.Navigation.Events
{
    public class NavigateToIdentifiedIssue
    {
    }

    public class NavigateToDependenciesCheck
    {
    }

    public class ExitApplication
    {
    }

    public class NavigateToAborted
    {
    }

    public class NavigateToSelectDirectory
    {
    }

    public class NavigateToNoRequirements
    {
    }

    public class NavigateToLogin
    {
    }

    public class NavigateToProgress
    {
    }

    public class NavigateToCompleted
    {
    }

    public class NavigateToAbout
    {
    }
}
