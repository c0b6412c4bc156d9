/*
 * Gives the text of a requirement row's dependency column: the requirement's title, or its name
 * when the title is empty.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Zenletia.AssessmentWizard.Models;

namespace Zenletia.AssessmentWizard.Converters
{
    public class DependenciesRunConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var dependency = value as AnalysisDependency;
            if (dependency == null)
            {
                return string.Empty;
            }
            return string.IsNullOrEmpty(dependency.Dependency) ? dependency.DependencyName : dependency.Dependency;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
