/*
 * Turns a detected technology's SourceCodeDetected flag into the result text of its row.
 */
namespace Zenletia.AssessmentWizard.Converters
{
    public class SucessfullyConverter : BooleanConverter<string>
    {
        public SucessfullyConverter() : base("Successfully analyzed", "No source code detected") { }
    }
}
