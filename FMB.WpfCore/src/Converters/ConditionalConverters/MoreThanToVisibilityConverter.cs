/*
 * Shows an element only when the bound value, read as an int from its string form, is strictly
 * greater than the converter parameter. A null value or parameter, or either one failing to parse,
 * collapses the element.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FMB.WpfCore.Converters.ConditionalConverters
{
    public class MoreThanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }

            if (parameter == null)
            {
                return Visibility.Collapsed;
            }

            int i;
            if (!int.TryParse(value.ToString(), out i))
            {
                return Visibility.Collapsed;
            }

            int j;
            if (int.TryParse(parameter.ToString(), out j))
            {
                // A value of "5" with parameter "3" gives Visible, while 3 with 3 gives Collapsed.
                return i > j ? Visibility.Visible : Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws, so the converter works only in one-way bindings.
            throw new NotSupportedException();
        }
    }
}
