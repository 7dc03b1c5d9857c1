using System;
using System.Globalization;
using System.Windows.Data;

namespace FMB.WpfCore.Converters
{
    /// <summary>
    /// Passes a masked row's text through unchanged in both directions; the row's check is done by
    /// the validation rules on the same binding.
    /// </summary>
    public class MaskConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }
}
