/*
 * Formats a status holding a number of seconds as a clock-style duration and keeps the status
 * name; null stays null, and unparsable input becomes Unknown.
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
    /// Shows a duration given in seconds as days and time of day, e.g. 93784 as "1 d 02:03:04".
    /// </summary>
    public class TimeConverter : IValueConverter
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

            if (!uint.TryParse(source.Value.ToString(), out var seconds))
            {
                return new InternalStatus(source.Name, StaticLoc.Unknown);
            }

            // uint caps the input at 4294967295 seconds, which a TimeSpan holds without overflow.
            var time = TimeSpan.FromSeconds(seconds);
            // The hh specifier shows only the hours within a day, so whole days are printed in
            // front. 93784 gives Days 1 and "02:03:04", while 3600 has no days and gives
            // "01:00:00".
            var text = time.Days > 0
                ? $"{time.Days} d {time:hh\\:mm\\:ss}"
                : time.ToString("hh\\:mm\\:ss", CultureInfo.InvariantCulture);

            return new InternalStatus(source.Name, text);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
