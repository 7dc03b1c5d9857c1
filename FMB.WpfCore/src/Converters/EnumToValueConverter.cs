/*
 * Converts between enum members and their integer values, with the enum type passed as the
 * converter parameter; without a Type parameter Convert gives 0 and ConvertBack gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FMB.WpfCore.Converters;

public class EnumToValueConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var mType = 0;

        if (parameter is Type)
        {
            mType = (int)Enum.Parse((Type)parameter, value.ToString());
        }

        return mType;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        Enum? mType = null;

        if (parameter is Type)
        {
            // Enum.Parse accepts member names or numeric strings, so a bound 2 becomes the member
            // whose value is 2.
            mType = (Enum)Enum.Parse((Type)parameter, value.ToString());
        }

        return mType;
    }
}
