/*
 * Builds the abort page from its markup, which shows a cancellation notice, a comment and e-mail
 * form, and buttons to view or send the log or to cancel.
 */
using System.Windows.Controls;

namespace Zenletia.AssessmentWizard.Views
{
    public partial class AbortedView : Page
    {
        public AbortedView()
        {
            InitializeComponent();
        }
    }
}
