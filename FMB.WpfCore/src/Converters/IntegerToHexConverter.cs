/*
 * Converts integers to fixed-width uppercase hexadecimal text and back. Convert pads to two digits
 * per byte of the source type, and ConvertBack parses the text according to the binding's target
 * type. Anything it cannot place is returned as DependencyProperty.UnsetValue, so the binding
 * leaves the other side untouched.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FMB.WpfCore.Converters;

public class IntegerToHexConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        // Examples: int 255 gives "000000FF", and sbyte -1 gives "FF" because negative values
        // print as two's complement. Null and any type not listed yield UnsetValue.
        switch (value)
        {
            case long longValue:
                return longValue.ToString("X16");
            case ulong longValue:
                return longValue.ToString("X16");
            case int intValue:
                return intValue.ToString("X8");
            case uint intValue:
                return intValue.ToString("X8");
            case short shortValue:
                return shortValue.ToString("X4");
            case ushort shortValue:
                return shortValue.ToString("X4");
            case byte byteValue:
                return byteValue.ToString("X2");
            case sbyte byteValue:
                return byteValue.ToString("X2");
            default:
                return DependencyProperty.UnsetValue;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string profileStringValue)
        {
            // value is not a string, so just return unset property flag.
            return DependencyProperty.UnsetValue;
        }
            
        if (string.IsNullOrWhiteSpace(profileStringValue))
        {
            // string is empty or blank, so just return unset property flag.
            return DependencyProperty.UnsetValue;
        }
            
            // HexNumber accepts surrounding whitespace but no 0x prefix. Invalid digits throw
            // FormatException and too many digits throw OverflowException; neither is caught here.
            switch (targetType)
            {
                case Type t when t == typeof(long):
                    return long.Parse(profileStringValue, NumberStyles.HexNumber);
                case Type t when t == typeof(ulong):
                    return ulong.Parse(profileStringValue, NumberStyles.HexNumber);
                case Type t when t == typeof(int):
                    return int.Parse(profileStringValue, NumberStyles.HexNumber);
                case Type t when t == typeof(uint):
                    return uint.Parse(profileStringValue, NumberStyles.HexNumber);
                case Type t when t == typeof(short):
                    return short.Parse(profileStringValue, NumberStyles.HexNumber);
                case Type t when t == typeof(ushort):
                    return ushort.Parse(profileStringValue, NumberStyles.HexNumber);
                case Type t when t == typeof(byte):
                    return byte.Parse(profileStringValue, NumberStyles.HexNumber);
                // Signed targets read the digits as two's complement, so "FF" becomes sbyte -1 and
                // "FFFFFFFF" becomes int -1.
                case Type t when t == typeof(sbyte):
                    return sbyte.Parse(profileStringValue, NumberStyles.HexNumber);
            }
        // Reached for any target type not listed above, including nullable ones such as int?.
        return DependencyProperty.UnsetValue;
    }
}
