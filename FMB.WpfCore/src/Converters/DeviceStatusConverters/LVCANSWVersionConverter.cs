/*
 * Reformats a device status that holds a numeric software version into a dash-separated hex string
 * for a one-way WPF binding, since ConvertBack throws. Null or non-status input returns
 * DependencyProperty.UnsetValue, so the binding falls back. A null value passes through under the
 * same name.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class LvCanSwVersionConverter : IValueConverter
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

            if (!uint.TryParse(source.Value.ToString(), out var parsedValue))
            {
                return DependencyProperty.UnsetValue;
            }

            var bytes = BitConverter.GetBytes(parsedValue);

            // On a little-endian machine the uint 0x00010203 gives the bytes 03-02-01-00. The low
            // three are kept and reversed, which produces "01-02-03", so the top byte is dropped.
            var hexValueString = BitConverter.ToString(bytes.Take(3).Reverse().ToArray());

            return new InternalStatus(source.Name, hexValueString, source.Group);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
