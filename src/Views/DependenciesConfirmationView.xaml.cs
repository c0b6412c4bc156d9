/*
 * Code-behind for the modal that lists the analyzers whose dependency check is about to run.
 */
using System.Windows;
using System.Windows.Input;

namespace Zenletia.AssessmentWizard.Views
{
    /// <summary>
    /// Interaction logic for DependenciesConfirmationView.xaml
    /// </summary>
    public partial class DependenciesConfirmationView : Window
    {
        public DependenciesConfirmationView()
        {
            InitializeComponent();
            // Resets the application-wide cursor override to normal.
            Mouse.OverrideCursor = null;
        }

        private void ResultsSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }
    }
}
