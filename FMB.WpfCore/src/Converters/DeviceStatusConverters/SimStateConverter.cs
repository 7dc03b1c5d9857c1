/*
 * Maps a numeric SIM state from a device status to localized text saying whether the card is ready
 * or needs a PIN or PUK code. Null or non-status input returns DependencyProperty.UnsetValue, and
 * a null value passes through under the same name.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class SimStateConverter : IValueConverter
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

            // Non-byte values return DependencyProperty.UnsetValue rather than the Unknown text,
            // which SetState gives only for bytes 5 to 255.
            if (!byte.TryParse(source.Value.ToString(), out var parsedByte))
            {
                return DependencyProperty.UnsetValue;

            }

            var result = SetState(parsedByte);
            return new InternalStatus(source.Name, result);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();

        /// <summary>
        /// States 0 to 4 are, in order, ready, PIN, PUK, PIN2 and PUK2.
        /// </summary>
        private static string SetState(int stateValue)
        {
            return stateValue switch {
                0 => StaticLoc.Ready,
                1 => StaticLoc.NeedPin,
                2 => StaticLoc.NeedPuk,
                3 => StaticLoc.NeedPin2,
                4 => StaticLoc.NeedPuk2,
                _ => StaticLoc.Unknown,
            };
        }
    }
}
