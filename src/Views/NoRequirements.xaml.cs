/*
 * Page shown when required build tools are missing.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace Zenletia.AssessmentWizard.Views
{
    public partial class NoRequirements : Page
    {
        public NoRequirements()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the download page, then ends the process with exit code 0.
        /// </summary>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start("https://www.microsoft.com/en-US/download/details.aspx?id=40760");
            System.Environment.Exit(0);
        }
    }
}
