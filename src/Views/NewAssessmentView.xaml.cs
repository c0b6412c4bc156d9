/*
 * Code-behind for the new assessment page, whose build tools link opens a download page in the
 * default browser.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
namespace Zenletia.AssessmentWizard.Views
{
    /// <summary>
    /// Interaction logic for NewAssessmentView.xaml
    /// </summary>
    public partial class NewAssessmentView : Page
    {
        public NewAssessmentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the user asks for the build tools.
        /// </summary>
        private void GetMsBuildTools(object sender, RoutedEventArgs e)
        {
            Process.Start("https://www.microsoft.com/en-US/download/details.aspx?id=40760");
        }
    }
}
