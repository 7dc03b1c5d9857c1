/*
 * Shows a device clock value, read as seconds since the Unix epoch in UTC, as local date and time
 * text for one-way binding. Null or non-status input returns DependencyProperty.UnsetValue, and a
 * null value passes through.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class RtcTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is null)
            {
                return DependencyProperty.UnsetValue;
            }

            var source = value as InternalStatus;

            if (source is null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (source.Value is null)
            {
                return new InternalStatus(source.Name, null);
            }

            var unixDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            string stringGdtOutput;

            if (uint.TryParse(source.Value.ToString(), out var unixDateTimeUlong))
            {
                // For example, 86400 becomes 2 January 1970 00:00 UTC. It is then converted to the
                // machine's local time zone and formatted in the installed UI culture.
                var gdtTime = unixDateTime.AddSeconds(unixDateTimeUlong);
                gdtTime = gdtTime.ToLocalTime();
                stringGdtOutput = gdtTime.ToString(CultureInfo.InstalledUICulture);
            }
            else
            {
                // An unparsable value shows the epoch itself in local time, formatted with the
                // general "G" pattern of the current culture.
                var gdtTime = unixDateTime.ToLocalTime();

                stringGdtOutput = gdtTime.ToString("G");
            }

            return new InternalStatus(source.Name, stringGdtOutput);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
