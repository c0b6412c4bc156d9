/*
 * Declares a page that names itself, and the page it leads to, by Windows values.
 */
using Zenletia.AssessmentWizard.ViewModels;

namespace Zenletia.AssessmentWizard.Navigation.Interfaces
{
    public interface INavigationPage
    {
        Windows Page { get; }

        Windows Navigate();
    }
}
