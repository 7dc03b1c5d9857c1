/*
 * Computes the device's last start time from two statuses, current device time and uptime, both in
 * seconds, and shows it as local date and time. A wrong count, a null element or a non-status
 * element returns DependencyProperty.UnsetValue. Null, unparsable or zero values give the
 * localized Unknown text. The last result is kept in a static field, so every instance smooths
 * against the same stored value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class StartTimeConverter : IMultiValueConverter
    {
        private readonly DateTime _dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private static DateTime? _lastCheckedStartTime;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values is not { Length: 2 })
            {
                return DependencyProperty.UnsetValue;
            }

            if (values[0] is null || values[1] is null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (values[0] is not InternalStatus gdtTimeStatus)
            {
                return DependencyProperty.UnsetValue;
            }

            if (values[1] is not InternalStatus uptimeStatus)
            {
                return DependencyProperty.UnsetValue;
            }

            if (gdtTimeStatus.Value is null || uptimeStatus.Value is null)
            {
                return new InternalStatus(StaticLoc.LastStartTime, StaticLoc.Unknown);
            }

            if (!uint.TryParse(gdtTimeStatus.Value.ToString(), out var currentTimeLong) ||
                currentTimeLong == 0)
            {
                return new InternalStatus(StaticLoc.LastStartTime, StaticLoc.Unknown);
            }

            if (!uint.TryParse(uptimeStatus.Value.ToString(), out var uptimeLong) ||
                uptimeLong == 0)
            {
                return new InternalStatus(StaticLoc.LastStartTime, StaticLoc.Unknown);
            }

            // The start time is current time minus uptime, in seconds after the epoch. For
            // example, a current time of 1000 and an uptime of 400 give 600, which is 00:10:00 UTC
            // on 1 January 1970.
            var startTimeTicks = currentTimeLong - uptimeLong;

            var result = _dtDateTime.AddSeconds(startTimeTicks);

            if (_lastCheckedStartTime.HasValue)
            {
                // If the difference is less than a minute, use the last known value
                if (Math.Abs((result - _lastCheckedStartTime.Value).TotalMinutes) < 1)
                {
                    result = _lastCheckedStartTime.Value;
                }
            }

            // Because a reused value is stored again, the kept start time stays fixed until a
            // result differs from it by a minute or more. After 600, a result of 610 still shows
            // 600, while 700 replaces it.
            _lastCheckedStartTime = result;

            return new InternalStatus(StaticLoc.LastStartTime,
                                      result.ToLocalTime()
                                            .ToString(CultureInfo.InstalledUICulture));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
