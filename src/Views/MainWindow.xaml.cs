/*
 * Code-behind for the main window, which holds the frame that shows the wizard's pages and the
 * buttons of the window commands.
 */
using System.Windows;

namespace Zenletia.AssessmentWizard.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
