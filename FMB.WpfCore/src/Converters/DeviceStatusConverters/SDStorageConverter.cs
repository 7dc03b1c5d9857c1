/*
 * Summarizes external storage from three device statuses, given in order: presence, free bytes and
 * total bytes. A wrong count, any null element or a first element that is not a status returns
 * DependencyProperty.UnsetValue. A null presence value yields a null-valued external storage
 * entry, while a presence of zero or any unusable size gives not-present text. Otherwise the
 * result is either the free space alone or used over total in megabytes, each under its own
 * localized label.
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
    public class SdStorageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values is not { Length: 3 })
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

            if (values[0] is not InternalStatus sdStatus)
            {
                return DependencyProperty.UnsetValue;
            }

            if (sdStatus.Value is null)
            {
                return new InternalStatus(StaticLoc.ExternalStorage, null);
            }

            // Only a parsed zero means absent. A presence value that is not a byte does not stop
            // the conversion, which goes on to check the sizes.
            if (byte.TryParse(sdStatus.Value.ToString(), out var rawValue) && rawValue == 0)
            {
                return new InternalStatus(StaticLoc.ExternalStorage, StaticLoc.NotPresent);
            }

            if (values[2] is not InternalStatus internalStatusTotalBytes)
            {
                return new InternalStatus(StaticLoc.ExternalStorage, StaticLoc.NotPresent);
            }

            if (values[1] is not InternalStatus internalStatusFreeBytes)
            {
                return new InternalStatus(StaticLoc.ExternalStorage, StaticLoc.NotPresent);
            }

            if (internalStatusTotalBytes.Value is null || internalStatusFreeBytes.Value is null)
            {
                return new InternalStatus(StaticLoc.ExternalStorage, StaticLoc.NotPresent);
            }

            // Sizes that are not plain unsigned numbers are treated as not present.
            if (!ulong.TryParse(internalStatusTotalBytes.Value.ToString(), out var totalBytes) ||
                !ulong.TryParse(internalStatusFreeBytes.Value.ToString(), out var freeBytes))
            {
                return new InternalStatus(StaticLoc.ExternalStorage, StaticLoc.NotPresent);
            }

            // When free exceeds total, the subtraction below would wrap around. In that case only
            // the free amount is shown, in whatever unit GetHighestUnitValue picks.
            if (totalBytes < freeBytes)
            {
                return new InternalStatus(StaticLoc.ExternalStorageFree,
                                          StorageSize.FromBytes(freeBytes).GetHighestUnitValue());
            }

            // For example, a total of 5000 and a free amount of 2000 give 3000 used. Both figures
            // are turned into megabytes by StorageSize and floored, so partial megabytes are
            // dropped.
            var usedBytes = totalBytes - freeBytes;

            return new InternalStatus(StaticLoc.ExtStorageUsedtotal,
                                      $"{Math.Floor(StorageSize.FromBytes(usedBytes).MegaBytes)} / {Math.Floor(StorageSize.FromBytes(totalBytes).MegaBytes)} MB");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                                    CultureInfo culture) => throw new NotImplementedException();
    }
}
