/*
 * Turns a scanner's short product id into the name shown to the user, for example CSharp into C#.
 * Ids that are not in the table are shown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Zenletia.AssessmentWizard.Converters
{
    public class ToolsConverter : IValueConverter
    {
        private static readonly Dictionary<string, string> DisplayNames = new Dictionary<string, string>
        {
            { "CSharp", "C#" },
            { "Others", "Other files" },
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string id = value as string;
            string name;
            return id != null && DisplayNames.TryGetValue(id, out name) ? name : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
