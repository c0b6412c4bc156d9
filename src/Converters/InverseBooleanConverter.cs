/*
 * Negates a boolean for bindings whose target type is bool or nullable bool. Values are passed
 * back through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenletia.AssessmentWizard.Converters
{
    [ValueConversion(typeof(Boolean), typeof(Boolean?))]
    public class InverseBooleanConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Any other target type, such as object or string, throws instead of converting.
            if (!(targetType == typeof(Boolean) || targetType == typeof(Boolean?)))
                throw new InvalidOperationException("The target must be a boolean");

            if (targetType == typeof(Boolean))
                return !(Boolean)value;

            // The ! is applied before ??: null gives null ?? true, which is true; true gives
            // false; false gives true.
            if (targetType == typeof(Boolean?))
                return !(Boolean?) value ?? true;

            throw new InvalidOperationException("The target must be a boolean");
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
