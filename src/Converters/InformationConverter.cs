/*
 * Reads a requirement row's status text ("Ready", "Missing dependency", "Unable to execute", the
 * texts of DependencyStatusManager) or a scanner's Ready flag. For an Image it gives the
 * information icon when the row is not ready, and null otherwise. For a TextBlock with the
 * parameter ToBeProcessed it says whether the scanner will run, and without it shows the status.
 * For triggers it gives a bool: Warning means a missing dependency, Reprot means a row to report
 * (not ready), and no parameter means ready.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Mobilize.Assessment.ExecutionManager.Enums;
using Zenletia.AssessmentWizard.Utilities;

namespace Zenletia.AssessmentWizard.Converters
{
    public class InformationConverter : IValueConverter
    {
        private static readonly DependencyStatusManager Statuses = new DependencyStatusManager();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool ready = value is bool ? (bool)value : Equals(value, Statuses.DependencyStatusString[DependencyStatus.Ready]);
            string use = parameter as string;

            if (typeof(ImageSource).IsAssignableFrom(targetType))
            {
                return ready ? null : new BitmapImage(new Uri("pack://application:,,,/AssessmentWizard;component/Resources/information.png"));
            }
            if (targetType == typeof(string))
            {
                if (use == "ToBeProcessed")
                {
                    return ready ? Assessment.ToBeExecuted : "Not executed";
                }
                return System.Convert.ToString(value, culture);
            }
            switch (use)
            {
                case "Warning":
                    return Equals(value, Statuses.DependencyStatusString[DependencyStatus.MissingDependecy]);
                case "Reprot":
                    return !ready;
                default:
                    return ready;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
