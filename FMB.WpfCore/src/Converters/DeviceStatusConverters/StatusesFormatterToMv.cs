/*
 * Formats a status value as a millivolt reading and keeps the status name; null passes through
 * unchanged, and any value that does not parse becomes Unknown.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Shows a voltage reported in millivolts with its unit, e.g. 12345 as "12345 mV".
    /// </summary>
    public class StatusesFormatterToMv : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not InternalStatus source)
            {
                return DependencyProperty.UnsetValue;
            }

            if (source.Value is null)
            {
                return new InternalStatus(source.Name, null);
            }

            // Parsing the text form as uint rejects negatives, fractions such as "12.5" and values
            // above 4294967295, and all of them show as Unknown.
            if (!uint.TryParse(source.Value.ToString(), out var millivolts))
            {
                return new InternalStatus(source.Name, StaticLoc.Unknown);
            }

            return new InternalStatus(source.Name, $"{millivolts} mV");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
