/*
 * Shows the build tools warning when the bound flag says the build tools are missing (true), and
 * collapses it otherwise.
 */
using System.Windows;

namespace Zenletia.AssessmentWizard.Converters
{
    public class MsBuildToolConverter : BooleanConverter<Visibility>
    {
        public MsBuildToolConverter() : base(Visibility.Visible, Visibility.Collapsed) { }
    }
}
