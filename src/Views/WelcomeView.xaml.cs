/*
 * Code-behind for the static welcome page.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenletia.AssessmentWizard.Views
{
    /// <summary>
    /// Interaction logic for WelcomeView.xaml
    /// </summary>
    public partial class WelcomeView : Page
    {
        public WelcomeView()
        {
            InitializeComponent();
        }
    }
}
