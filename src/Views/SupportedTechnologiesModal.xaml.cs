/*
 * Supported technologies modal that builds one button per scanner at construction time. Each
 * button opens that scanner's product help through the shell. The help link and button clicks both
 * launch their Tag target with Process.Start.
 */
using Zenletia.AssessmentWizard.Core;
using Mobilize.Assessment.ExecutionManager.Interfaces;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenletia.AssessmentWizard.Views
{
    /// <summary>
    /// Interaction logic for SupportedTechnologiesModal.xaml
    /// </summary>
    public partial class SupportedTechnologiesModal : Window
    {
        public SupportedTechnologiesModal()
        {
            InitializeComponent();
            this.titleBar.MouseLeftButtonDown += (o, e) => this.DragMove();
            // The buttons must exist before the window shows, and the ViewModelLocator resource
            // must already expose the loaded scanners.
            LoadTechnologiesButton();
            Mouse.OverrideCursor = null;
        }
        
        /// <summary>
        /// Buttons are added to the wrap panel in scanner order. Each one's Tag holds the value
        /// returned by GetProductHelp, which is read back as a string on click. Its name is the
        /// friendly product name with every character that an element name cannot hold, such as a
        /// space, dot, hyphen or '#', replaced by '_'.
        /// </summary>
        private void LoadTechnologiesButton()
        {
            (Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator).AssessmentBuilder.AssessmentLoader.Scanners.ForEach(s =>
            {
                Button scannerBtn = new Button { Name = Regex.Replace(s.FriendlyProductName, @"\W", "_"), Style = Application.Current.Resources["TechnologyButton"] as Style, Content = s.FriendlyProductName, Tag = s.GetProductHelp(), Cursor = Cursors.Hand };
                scannerBtn.Click += OpenBrowserClick;
                this.TechnologiesWrapPanel.Children.Add(scannerBtn);
            });
        }

        private void OpenBrowserClick(object sender, RoutedEventArgs e)
        {
            // Launches the clicked scanner button's Tag with the shell's default handler.
            Process.Start((sender as System.Windows.Controls.Button).Tag.ToString());
        }

        private void OpenBrowserClickHyperlink(object sender, RoutedEventArgs e)
        {
            Process.Start((sender as System.Windows.Documents.Hyperlink).Tag.ToString());
        }
    }
}
