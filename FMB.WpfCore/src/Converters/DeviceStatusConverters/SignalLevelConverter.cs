/*
 * Maps a signal strength level from 0 to 5, taken from a device status, to localized quality text
 * for one-way display. Null or non-status input returns DependencyProperty.UnsetValue, and a null
 * value passes through under the same name.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class SignalLevelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (value is not InternalStatus source)
            {
                return DependencyProperty.UnsetValue;
            }

            if (source.Value is null)
            {
                return new InternalStatus(source.Name, null);
            }

            // A value outside the byte range, such as "300" or "-1", returns
            // DependencyProperty.UnsetValue. A byte from 6 to 255 shows the Unknown text from
            // SetLevel instead.
            if (!byte.TryParse(source.Value.ToString(), out var parsedByte))
            {
                return DependencyProperty.UnsetValue;
            }

            var result = SetLevel(parsedByte);

            return new InternalStatus(source.Name, result);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();

        /// <summary>
        /// The byte is widened to int. Levels 0 to 5 each have their own text, and the discard arm
        /// covers every other value.
        /// </summary>
        private static string SetLevel(int signalLevel)
        {
            return signalLevel switch {
                0 => StaticLoc.NoSignal,
                1 => StaticLoc.BadSignal,
                2 => StaticLoc.PoorSignal,
                3 => StaticLoc.FairlyGoodSignal,
                4 => StaticLoc.GoodSignal,
                5 => StaticLoc.ExcellentSignal,
                _ => StaticLoc.Unknown,
            };
        }
    }
}
