/*
 * Code-behind for the completion page, where each analyzer row's Reports button carries a report
 * target in its Tag. Web targets open as they are, while file-scheme folders resolve through
 * GetFile to a Summary HTML report, the same way the dependency check page does.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Zenletia.AssessmentWizard.Views
{
    public partial class CompleteView : Page
    {
        public CompleteView()
        {
            InitializeComponent();
        }

        private void OpenBrowserClick(object sender, RoutedEventArgs e)
        {
            // Any Tag containing the file prefix is treated as a local folder; everything else
            // goes straight to Process.Start.
            string tool = (sender as System.Windows.Controls.Button).Tag.ToString();
            Process.Start(tool.Contains("file:///") ? GetFile(tool) : tool);
        }

        /// <summary>
        /// Strips the prefix and swaps the Classic ASP folder name for Visual Basic before
        /// searching.
        /// </summary>
        private string GetFile(string path)
        {
            path = path.Replace("file:///", string.Empty);
            path = path.Contains("Classic ASP")? path.Replace("Classic ASP","Visual Basic"):path;
            // Only the first subdirectory is searched, recursively, for an .html file whose path
            // contains Summary. If either step finds nothing, the folder itself opens.
            string firstDirectory = Directory.EnumerateDirectories(path).FirstOrDefault();
            if (firstDirectory == null)
            {
                return path;
            }
            string file = Directory.GetFiles(firstDirectory, "*.html", SearchOption.AllDirectories).FirstOrDefault(x => x.Contains("Summary"));
            if (file == null)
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
