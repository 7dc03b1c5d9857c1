/*
 * Hides an element when the bound hardware information or firmware/hardware features contain what
 * the parameter names, written as "hardwareOption|featureNumber". A bound value of another type is
 * skipped.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Configuration.Generator;

namespace FMB.WpfCore.Converters
{
    public class HardwareInfoAndFwHwFeaturesToInvisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var tmp = parameter.ToString().Split('|');
            // A parameter without exactly one pipe, or a binding without exactly two values,
            // leaves the element visible.
            if (tmp.Length != 2 || values.Length != 2)
            {
                return Visibility.Visible;
            }
            var hardwareInfoParameter = tmp[0];
            var firmwareFeatureParameter = tmp[1];
            var hardwareInformation = values[0] as string[];
            if (hardwareInformation != null)
            {
                if (hardwareInformation.Any(x => x == hardwareInfoParameter))
                {
                    return Visibility.Collapsed;
                }
            }
            var fwHwFeatures = values[1] as FwHwFeatures;
            if (fwHwFeatures!=null)
            {
                // int.Parse throws when the second part is not an integer, but it runs only when a
                // feature set is bound, so "X|5" hides the element if feature 5 is present.
                if (fwHwFeatures.HasFeature(int.Parse(firmwareFeatureParameter)))
                {
                    return Visibility.Collapsed;
                }
            }
            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
