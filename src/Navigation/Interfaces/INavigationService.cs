/*
 * Declares moving the wizard to the page named by a Windows value.
 */
using Zenletia.AssessmentWizard.ViewModels;

namespace Zenletia.AssessmentWizard.Navigation.Interfaces
{
    public interface INavigationService
    {
        void NextView(Windows windows);
    }
}
