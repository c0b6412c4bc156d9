/*
 * Turns a boolean binding value into one of two configured values of type T, and turns such a
 * value back into a boolean. Subclasses fix the two values through the base constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace Zenletia.AssessmentWizard.Converters
{
    public class BooleanConverter<T> : IValueConverter
    {
        public BooleanConverter( T trueValue, T falseValue )
        {
            this.True = trueValue;
            this.False = falseValue;
        }

        #region IValueConverter Members

        public virtual object Convert( object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture )
        {
            // Only a boxed true selects True. False, null, or any value that is not a bool, such
            // as the string "True", selects False.
            return true.Equals( value ) ? True : False;
        }

        public virtual object ConvertBack( object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture )
        {
            // Returns true only when the incoming value is a T equal to True. With Visible and
            // Hidden as the pair, both Hidden and Collapsed convert back to false.
            return value is T && EqualityComparer<T>.Default.Equals( (T)value, True );
        }

        #endregion

        public T False { get; set; }
        public T True { get; set; }
    }
}
