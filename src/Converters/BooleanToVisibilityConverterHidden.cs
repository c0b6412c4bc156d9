/*
 * Maps true to Visible and anything else to Hidden, so a hidden element still keeps its layout
 * space.
 */
using System.Windows;

namespace Zenletia.AssessmentWizard.Converters
{
    public class BooleanToVisibilityConverterHidden : BooleanConverter<Visibility>
    {
        public BooleanToVisibilityConverterHidden() : base(Visibility.Visible, Visibility.Hidden) { }
    }
}
