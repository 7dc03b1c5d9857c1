/*
 * Turns a numeric module power mode from a device status into localized text for one-way display.
 * Null or non-status input returns DependencyProperty.UnsetValue, and a null value passes through
 * under the same name.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class ModuleStatusConverter : IValueConverter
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

            // A value that is not a byte, such as "-1" or "300", shows the same ultra deep sleep
            // text as any byte from 4 upward.
            if (!byte.TryParse(source.Value.ToString(), out var parsedValue))
            {
                return new InternalStatus(source.Name, StaticLoc.UltraDeepSleep);
            }

            
            // Codes 0 to 3 each map to their own mode, and the discard arm covers 4 to 255.
            var statusString = parsedValue switch {
                0 => StaticLoc.On,
                1 => StaticLoc.GpsSleep,
                2 => StaticLoc.DeepSleep,
                3 => StaticLoc.OnlineDeepSleep,
                _ => StaticLoc.UltraDeepSleep,
            };
            
            return new InternalStatus(source.Name, statusString);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
