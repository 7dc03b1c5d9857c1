/*
 * Turns two bound SIM statuses into a visibility for a WPF multi-binding: Visible when either
 * status needs a PIN or is entering, and Collapsed otherwise, including when the value count is
 * not two. Conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using FMB.Core.Helpers;

namespace FMB.Configurator.Converters
{
    public class SimStatusToVisibilityMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length != 2)
            {
                return Visibility.Collapsed;
            }

            // Unset sources become Absent because casting DependencyProperty.UnsetValue to
            // SimStatus would throw.
            SimStatus status1 = values[0] != DependencyProperty.UnsetValue ? (SimStatus)values[0] : SimStatus.Absent;
            SimStatus status2 = values[1] != DependencyProperty.UnsetValue ? (SimStatus)values[1] : SimStatus.Absent;

            if (status1 != null && status2 != null)
            {
                // For example, statuses Absent and PinNeed give Visible.
                if (status1 == SimStatus.PinNeed ||
                   status2 == SimStatus.PinNeed ||
                   status1 == SimStatus.Entering ||
                   status2 == SimStatus.Entering)
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
