/*
 * User control that exposes an analyzer name and a numeric progress as dependency properties, so
 * they can take bindings. The CLR properties only wrap GetValue and SetValue, and any extra logic
 * placed in them would be skipped by the property system.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenletia.AssessmentWizard.CustomControls
{
    /// <summary>
    /// Interaction logic for DetailedAnalyzerProgress.xaml
    /// </summary>
    public partial class DetailedAnalyzerProgress : UserControl
    {
        
        /// <summary>
        /// Registered as "AnalyzerName", the same name as the wrapper below. No metadata is given,
        /// so the default value is null.
        /// </summary>
        public static readonly DependencyProperty AnalyzerProperty =
            DependencyProperty.Register("AnalyzerName", typeof(string), typeof(DetailedAnalyzerProgress));

        /// <summary>
        /// Registered as "AnalyzerProgress" without metadata, so the default value is 0.0.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("AnalyzerProgress", typeof(double), typeof(DetailedAnalyzerProgress));

        public DetailedAnalyzerProgress()
        {
            InitializeComponent();
        }

        public string AnalyzerName
        {
            get { return (string)GetValue(AnalyzerProperty); }
            set { SetValue(AnalyzerProperty, value); }
        }

        public double AnalyzerProgress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }
    }
}
