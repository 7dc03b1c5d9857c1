/*
 * Builds the total GPS status by summing numeric device statuses and returns the total as a raw
 * uint under the localized GPS label. The length check admits exactly one element, so the sum is
 * that single parsed value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class TotalGpsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values is not { Length: 1 })
            {
                return DependencyProperty.UnsetValue;
            }

            // A null element gives a GPS entry with a null value rather than
            // DependencyProperty.UnsetValue. The same happens for a status whose value is null
            // inside the loop.
            if (values[0] is null)
            {
                return new InternalStatus(StaticLoc.Gps, null);
            }

            uint result = 0;

            foreach (var source in values.Select(value => value as InternalStatus))
            {
                if (source is null)
                {
                    return DependencyProperty.UnsetValue;
                }

                if (source.Value is null)
                {
                    return new InternalStatus(StaticLoc.Gps, null);
                }

                // A value that does not parse as uint adds nothing, so "abc" yields a total of 0.
                if (uint.TryParse(source.Value.ToString(), out var parsedValue))
                {
                    result += parsedValue;
                }
            }

            return new InternalStatus(StaticLoc.Gps, result);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                                    CultureInfo culture) => throw new NotImplementedException();
    }
}
