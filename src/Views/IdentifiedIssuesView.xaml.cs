/*
 * Code-behind for the identified issues page, which names the technology chosen on the completed
 * page.
 */
using System.Windows.Controls;

namespace Zenletia.AssessmentWizard.Views
{
    /// <summary>
    /// Interaction logic for IdentifiedIssuesView.xaml
    /// </summary>
    public partial class IdentifiedIssuesView : Page
    {
        public IdentifiedIssuesView()
        {
            InitializeComponent();
        }
    }
}
