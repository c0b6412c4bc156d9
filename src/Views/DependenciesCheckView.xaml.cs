/*
 * Code-behind for the dependency check page: each row's Details button carries a fix target in its
 * Tag. Web targets open directly, and file-scheme folders resolve to a local summary report.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Zenletia.AssessmentWizard.Views
{
    public partial class DependenciesCheckView : Page
    {
        public DependenciesCheckView()
        {
            InitializeComponent();
        }

        private void OpenBrowserClick(object sender, RoutedEventArgs e)
        {
            // Process.Start opens the resolved target with the shell's default handler.
            string tool = (sender as System.Windows.Controls.Button).Tag.ToString();
            Process.Start(tool.Contains("file:///") ? GetFile(tool) : tool);
        }

        private string GetFile(string path)
        {
            path = path.Replace("file:///", string.Empty);
            path = path.Contains("Classic ASP") ? path.Replace("Classic ASP", "Visual Basic") : path;
            string firstDirectory = Directory.EnumerateDirectories(path).FirstOrDefault();
            if(firstDirectory == null)
            {
                return path;
            }
            string file = Directory.GetFiles(firstDirectory, "*.html", SearchOption.AllDirectories).FirstOrDefault(x => x.Contains("Summary"));
            if(file == null)
            {
                return path;
            }
            return file;
        }

        private void ResultsSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        private void CompletedBrowseClick(object sender, RoutedEventArgs e)
        {

        }
    }
}
