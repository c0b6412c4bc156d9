/*
 * Borderless confirmation window that can be dragged by its title bar, and whose hyperlink opens
 * its Tag target.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace Zenletia.AssessmentWizard.Views
{
    /// <summary>
    /// Interaction logic for ConfirmationAnalysisView.xaml
    /// </summary>
    public partial class ConfirmationAnalysisView : Window
    {
        public ConfirmationAnalysisView()
        {
            InitializeComponent();
            // The titleBar panel fills the whole window, so a left-drag anywhere on it moves the
            // window.
            this.titleBar.MouseLeftButtonDown += (o, e) => this.DragMove();
            // Clears any application-wide cursor override so this window shows the normal cursor.
            Mouse.OverrideCursor = null;
        }

        private void OpenBrowserClickHyperlink(object sender, RoutedEventArgs e)
        {
            Process.Start((sender as System.Windows.Documents.Hyperlink).Tag.ToString());
        }
    }
}
