/*
 * Adds two byte counts from device statuses, named file system and cache memory, and shows the
 * total traffic as text in a size unit chosen by StorageSize. A wrong count, or any null,
 * non-status or null-valued input, returns DependencyProperty.UnsetValue. The result is labelled
 * total traffic but placed in the SmsCount group.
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
    public class TotalTrafficConverter : IMultiValueConverter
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

            // Each count is added only if it parses as ulong, so an unparsable count is treated as
            // zero. For example, "1500" and "x" give a total of 1500.
            var result = 0ul;

            if (ulong.TryParse(internalStatusFileSystem.Value.ToString(), out var fileSystemValue))
            {
                result += fileSystemValue;
            }

            if (ulong.TryParse(internalStatusCacheMemory.Value.ToString(), out var cacheMemoryValue))
            {
                result += cacheMemoryValue;
            }

            // The sum is passed to StorageSize.FromBytes, so both counts are taken as bytes.
            var valueString = StorageSize.FromBytes(result).GetHighestUnitValue(true);

            return new InternalStatus(StaticLoc.TotalTraffic, valueString, InternalStatusGroup.SmsCount);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                                    CultureInfo culture) => throw new NotImplementedException();
    }
}
