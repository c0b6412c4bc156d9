/*
 * Small loading bar shown while the wizard sets up. It is a progress bar that runs indeterminate
 * unless told otherwise and paints itself with the application's HighlightBrush resource, which is
 * looked up under HighlightBrushKey.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenletia.AssessmentWizard.Loading
{
    public class TpzLoadingBar : ProgressBar
    {
        public static ComponentResourceKey HighlightBrushKey => new ComponentResourceKey(typeof(TpzLoadingBar), "HighlightBrush");

        public TpzLoadingBar()
        {
            IsIndeterminate = true;
            SetResourceReference(ForegroundProperty, HighlightBrushKey);
        }
    }
}
