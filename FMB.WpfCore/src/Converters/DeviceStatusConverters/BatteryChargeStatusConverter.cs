/*
 * Combines two InternalStatus bindings, battery level first and charge state second, into one
 * InternalStatus that carries the localized internal-battery label and text such as "Charging
 * 80%". It returns UnsetValue unless the binding supplies exactly two non-null InternalStatus
 * objects. It returns an empty InternalStatus when either status has a null Value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class BatteryChargeStatusConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 2)
            {
                return DependencyProperty.UnsetValue;
            }

            if (values[0] == null || values[1] == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (values[0] is not InternalStatus internalStatus || values[1] is not InternalStatus chargeStatus)
            {
                return DependencyProperty.UnsetValue;
            }

            if (internalStatus.Value == null || chargeStatus.Value == null)
            {
                return new InternalStatus();
            }

            var chargingString = ResourcesLibrary.StaticLoc.NotCharging;
            // The charge value is compared through its string form, so a boxed byte 1, an int 1 or
            // the string "1" all count as charging. Any other value, or one that does not parse,
            // keeps the not-charging text.
            if (byte.TryParse(chargeStatus.Value.ToString(), out var chargeStatusByte) && chargeStatusByte == 1)
            {
                chargingString = ResourcesLibrary.StaticLoc.Charging;
            }

            if (byte.TryParse(internalStatus.Value.ToString(), out var internalStatusByte))
            {
                // A level of 255 is shown as 0%, so a value of 255 displays "Charging 0%" rather
                // than "255%".
                if (internalStatusByte == 255)
                    internalStatusByte = 0;

                return new InternalStatus(ResourcesLibrary.StaticLoc.InternalBatteryStatus,
                    $"{chargingString} {internalStatusByte}%");
            }

            // Reached when the level does not parse as a byte, for example 300 or "abc". A failed
            // TryParse leaves internalStatusByte at 0, so the text reads as 0%.
            return new InternalStatus(ResourcesLibrary.StaticLoc.InternalBatteryStatus, $"{chargingString} {internalStatusByte}%");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
