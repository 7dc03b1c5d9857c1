/*
 * Formats a status holding a byte count as a size with a unit and keeps the status name; null
 * stays null, and unparsable input becomes Unknown.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.Converters.Helpers;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Shows a byte count in the largest fitting unit, e.g. 1536 as "1 KB".
    /// </summary>
    public class StorageConverter : IValueConverter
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

            // ulong accepts any non-negative whole count up to about 18 exabytes; a negative or
            // fractional value fails and shows as Unknown.
            if (!ulong.TryParse(source.Value.ToString(), out var bytes))
            {
                return new InternalStatus(source.Name, StaticLoc.Unknown);
            }

            // StorageSize picks the unit and does the rounding.
            return new InternalStatus(source.Name, StorageSize.FromBytes(bytes).GetHighestUnitValue(true));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
