/*
 * Turns a detected technology's SourceCodeDetected flag into the result text of its row.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenletia.AssessmentWizard.Converters
{
    public class SucessfullyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return true.Equals(value) ? "Successfully analyzed" : "No source code detected";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
