/*
 * Code-behind for the analysis progress page; everything it shows comes from ProgressViewModel.
 */
using System.Windows.Controls;

namespace Zenletia.AssessmentWizard.Views
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : Page
    {
        public ProgressView()
        {
            InitializeComponent();
        }
    }
}
