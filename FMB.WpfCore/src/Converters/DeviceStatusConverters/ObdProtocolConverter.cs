/*
 * Translates a numeric OBD protocol code from a device status into a readable protocol description
 * for one-way display. Null or non-status input returns DependencyProperty.UnsetValue. Unlike the
 * sibling converters, a null or unparsable value is not passed through as null. It is shown as the
 * localized not-detected text instead, so these cases still display something.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class ObdProtocolConverter : IValueConverter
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

            // This default text is shared by the null-value, unparsable and unmatched-code paths.
            var statusString = StaticLoc.NotDetected;

            if (source.Value == null)
            {
                return new InternalStatus(source.Name, statusString);
            }

            if (!int.TryParse(source.Value.ToString(), out var parsedValue))
            {
                return new InternalStatus(source.Name, statusString);
            }

            // Codes 1 to 13 (0x01 to 0x0D) map to fixed English strings that are not localized.
            // Zero, negative numbers and anything above 13 fall to not-detected. For example, "6"
            // parses to 6 and shows the 11-bit, 500 kbaud CAN entry.
            statusString = parsedValue switch {
                0x01 => "SAE J1850 PWM (41.6 kbaud)",
                0x02 => "SAE J1850 VPW (10.4 kbaud)",
                0x03 => "ISO 9141-2 (5 baud init, 10.4 kbaud)",
                0x04 => "ISO 14230-4 KWP (5 baud init, 10.4 kbaud)",
                0x05 => "ISO 14230-4 KWP (fast init, 10.4 kbaud)",
                0x06 => "ISO 15765-4 CAN (11 bit ID, 500 kbaud)",
                0x07 => "ISO 15765-4 CAN (29 bit ID, 500 kbaud)",
                0x08 => "ISO 15765-4 CAN (11 bit ID, 250 kbaud)",
                0x09 => "ISO 15765-4 CAN (29 bit ID, 250 kbaud)",
                0x0A => "SAE J1939 CAN (29 bit ID, 250* kbaud)",
                0x0B => "USER1 CAN (11* bit ID, 125* kbaud)",
                0x0C => "USER2 CAN (11* bit ID, 50* kbaud)",
                0x0D => "ELD",
                _ => StaticLoc.NotDetected,
            };
            
            return new InternalStatus(source.Name, statusString);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
