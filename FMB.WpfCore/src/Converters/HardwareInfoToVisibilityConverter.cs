/*
 * Hides an element when the bound HardwareInformation lists any hardware option named in a
 * pipe-separated string parameter, ignoring case.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Configuration.Generator;

namespace FMB.WpfCore.Converters
{
    public class HardwareInfoToVisibilityConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the device converters, missing input defaults to Visible, as does a value of
            // another type or a non-string parameter.
            if (value == null || parameter == null)
            {
                return Visibility.Visible;
            }
            var hardwareInfo = value as HardwareInformation;
            if (hardwareInfo!=null)
            {
                var sParam = parameter as string;
                if (sParam==null)
                {
                    return Visibility.Visible;
                }
                // Example: parameter "A|B" with options { "b" } matches the second token, so the
                // element collapses.
                if (sParam.Split('|').Any(param => hardwareInfo.HardwareOptionValues.Contains(param, StringComparer.InvariantCultureIgnoreCase)))
                {
                    return Visibility.Collapsed;
                }
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
