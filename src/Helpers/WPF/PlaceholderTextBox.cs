/*
 * Text box that shows its Placeholder text, greyed, while its Text is empty. The placeholder is
 * painted as the box's local Background; once there is text that local value is cleared, so the
 * Background is again the one its style gives.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AssessmentWizard.Helpers.WPF
{
    public class PlaceholderTextBox : TextBox
    {
        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.Register("Placeholder", typeof(string), typeof(PlaceholderTextBox),
                new PropertyMetadata(null, (d, e) => ((PlaceholderTextBox)d).UpdatePlaceholder()));

        private Brush placeholderBrush;

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            UpdatePlaceholder();
        }

        private void UpdatePlaceholder()
        {
            if (string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(Placeholder))
            {
                var text = new TextBlock { Text = Placeholder, Foreground = Brushes.Gray, Margin = new Thickness(4, 0, 0, 0) };
                Background = placeholderBrush = new VisualBrush(text) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Center };
            }
            else if (placeholderBrush != null && Background == placeholderBrush)
            {
                ClearValue(BackgroundProperty);
            }
        }
    }
}
