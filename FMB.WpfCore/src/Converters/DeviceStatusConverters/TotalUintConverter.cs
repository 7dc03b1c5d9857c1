/*
 * Adds two numeric device statuses, named file system and cache memory, into one SMS count,
 * returned as a raw uint in the SmsCount group. A wrong count, or any null, non-status or
 * null-valued input, returns DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class TotalUIntConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values is not { Length: 2 })
            {
                return DependencyProperty.UnsetValue;
            }

            foreach (var value in values)
            {
                if (value is null)
                {
                    return DependencyProperty.UnsetValue;
                }
            }

            if (values[0] is not InternalStatus internalStatusFileSystem)
            {
                return DependencyProperty.UnsetValue;
            }

            if (values[1] is not InternalStatus internalStatusCacheMemory)
            {
                return DependencyProperty.UnsetValue;
            }

            if (internalStatusFileSystem.Value is null || internalStatusCacheMemory.Value is null)
            {
                return DependencyProperty.UnsetValue;
            }

            // Unlike the traffic total, the sum is kept as a uint and returned unformatted. A
            // value that does not parse as uint, such as "-3" or "5000000000", adds nothing, so
            // "7" and "-3" give 7.
            var result = 0u;

            if (uint.TryParse(internalStatusFileSystem.Value.ToString(), out var fileSystemValue))
            {
                result += fileSystemValue;
            }

            if (uint.TryParse(internalStatusCacheMemory.Value.ToString(), out var cacheMemoryValue))
            {
                result += cacheMemoryValue;
            }

            return new InternalStatus(StaticLoc.SmsCount, result, InternalStatusGroup.SmsCount);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                                    CultureInfo culture) => throw new NotImplementedException();
    }
}
