/*
 * Maps a numeric modem state from a device status to localized text for one-way display. Null or
 * non-status input returns DependencyProperty.UnsetValue. A null value passes through, rebuilt
 * from the status name alone.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class ModemStatusConverter : IValueConverter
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

            // The unknown text is the default both for unparsable values and for any byte other
            // than 1 or 4, so "2" and "abc" show the same text.
            var statusString = StaticLoc.EcatCme_Unknown;

            if (!byte.TryParse(source.Value.ToString(), out var parsedByte))
            {
                return new InternalStatus(source.Name, statusString);
            }

            if (parsedByte == 1)
            {
                statusString = StaticLoc.ModemOn;
            }

            if (parsedByte == 4)
            {
                statusString = StaticLoc.DeepSleep;
            }

            return new InternalStatus(source.Name, statusString);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
