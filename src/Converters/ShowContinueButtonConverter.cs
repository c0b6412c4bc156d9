/*
 * Enables the continue button only while the requirements are not being verified: true gives
 * false, anything else gives true.
 */
namespace Zenletia.AssessmentWizard.Converters
{
    public class ShowContinueButtonConverter : BooleanConverter<bool>
    {
        public ShowContinueButtonConverter() : base(false, true) { }
    }
}
