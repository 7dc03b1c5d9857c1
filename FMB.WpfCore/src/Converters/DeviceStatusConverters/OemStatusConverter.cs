/*
 * Renders an OEM state and a reason code, packed into one numeric device status, as localized
 * text. The value is parsed as a uint and then split by the TryParseFromInternalStatusValue
 * extension into bytes and an OemState. FormatStatus then joins the translated state with the
 * reason. A failed parse returns DependencyProperty.UnsetValue, while an Unknown state yields a
 * null value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using FMB.Core.Helpers.Enums;
using FMB.Core.Helpers.Extensions;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class OemStatusConverter : IValueConverter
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
            
            if (!uint.TryParse(source.Value.ToString(), out var parsedValue) ||
                !parsedValue.TryParseFromInternalStatusValue(
                    out var bytes, out OemState state))
            {
                return DependencyProperty.UnsetValue;
            }
            
            if (state == OemState.Unknown)
            {
                return new InternalStatus(source.Name, null);
            }
            
            // The first two bytes from the extension are read as a signed 16-bit reason. A reason
            // with its top bit set therefore comes out negative and, like zero, is left out by
            // FormatStatus.
            var status = BitConverter.ToInt16(bytes.Take(2).ToArray());
            
            return new InternalStatus(source.Name, FormatStatus((int)state, status), source.Group);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();

        /// <summary>
        /// Appends the localized reason label only when the reason is positive. For example, a
        /// state with integer value 2 and reason 5 gives the OemState2 resource text followed by "
        /// (Reason: 5)". A missing resource key gives empty state text.
        /// </summary>
        private string FormatStatus(int state, int reason)
        {
            string result = TranslateOemState(state);
            if (reason > 0)
            {
                result += $" ({StaticLoc.Reason}: {reason})";
            }

            return result;
        }

        private static string TranslateOemState(int state)
        {
            return StaticLoc.ResourceManager.GetString($"OemState{state}") ?? "";
        }
    }
}
