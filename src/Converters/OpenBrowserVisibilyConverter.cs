/*
 * Shows a row's link button only when there is something to open: a requirement row with a help
 * link, or a detected technology whose source code was found and whose report link is set.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zenletia.AssessmentWizard.Models;

namespace Zenletia.AssessmentWizard.Converters
{
    public class OpenBrowserVisibilyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var technology = value as SourceTechnologiesDetected;
            var dependency = value as AnalysisDependency;
            bool visible = technology != null
                ? technology.SourceCodeDetected && technology.Uri != null
                : dependency != null && dependency.Uri != null;
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
