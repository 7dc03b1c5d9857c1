/*
 * Combines several bound values into one flag that is true only when every value parses as a
 * nonzero integer; on the way back, a true flag writes short 1 to every source, and anything else
 * leaves the sources untouched.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace FMB.Configurator.Converters
{
    public class IoEnableAllMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // All returns true for an empty array. Null, "abc" and "0" each count as off, while
            // "5" or "-1" count as on.
            return values.All(value =>
            {
                int number;
                return value != null && int.TryParse(value.ToString(), out number) && number != 0;
            });
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return targetTypes
                    .Select(targetType => Binding.DoNothing)
                    .ToArray();
            }

            bool val;
            if (bool.TryParse(value.ToString(), out val))
            {
                if (val == true)
                {
                    return targetTypes
                        .Select(targetType => (short)(1))
                        .Cast<object>()
                        .ToArray();
                }
            }

            // A false or unparsable value sends Binding.DoNothing to every source, so unchecking
            // never clears the sources.
            return targetTypes
                    .Select(targetType => Binding.DoNothing)
                    .ToArray();
        }
    }
}
