using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace FMB.WpfCore.Converters;
/// <summary>
/// Converts a numeric value into a string value using an
/// StringFormat string. (e.g. "0x{0:X}").
/// </summary>
public class ToStringFormatConverter : IMultiValueConverter
{
    /// <summary>
    /// Tries to parse the specified value into an int using any parse method available
    /// </summary>
    /// <param name="value">The value to parse into an int</param>
    /// <param name="targetType">The type to target.</param>
    /// <param name="culture">The culture used in the parse.</param>
    /// <returns>The value parsed or DependencyProperty.UnsetValue otherwise</returns>
    private static object TryParse(object value, Type targetType, CultureInfo culture)
    {
        // UnsetValue doubles as the "could not parse" signal checked by ConvertBack.
        object result = DependencyProperty.UnsetValue;
        
        
        var targetValue = value as string;
        
        if (targetValue != null)
        {
            try
            {
                MethodInfo parseMethod;

                // Try with culture
                if (culture != null)
                {
                    // Prefers Parse(string, NumberStyles, IFormatProvider) so thousands
                    // separators, signs and decimals are accepted via NumberStyles.Any.
                    parseMethod = targetType.GetMethod(
                        "Parse",
                        BindingFlags.Public | BindingFlags.Static,
                        null,
                        new[] { typeof(string), typeof(NumberStyles), typeof(IFormatProvider) }, null);

                    if (parseMethod != null)
                    {
                        // Returns on the first overload found; a parse failure surfaces as
                        // TargetInvocationException and leaves result unset.
                        result = parseMethod.Invoke(null, new object[] { targetValue, NumberStyles.Any, culture });
                        return result;
                    }
                }

                // Try with culture only
                if (culture != null)
                {
                    parseMethod = targetType.GetMethod(
                        "Parse",
                        BindingFlags.Public | BindingFlags.Static,
                        null,
                        new[] { typeof(string), typeof(IFormatProvider) }, null);

                    if (parseMethod != null)
                    {
                        result = parseMethod.Invoke(null, new object[] { targetValue, culture });
                        return result;
                    }
                }

                // Fallback to default
                parseMethod = targetType.GetMethod(
                    "Parse",
                    BindingFlags.Public | BindingFlags.Static,
                    null,
                    new[] { typeof(string) }, null);

                if (parseMethod != null)
                {
                    // Parses with the current thread culture, not the binding culture.
                    result = parseMethod.Invoke(null, new object[] { targetValue });
                }
            }
            catch (TargetInvocationException)
            {
                // EXCEPTIONS! ARRRGH 
            }
        }

        return result;
    }

    /// <summary>
    /// Converts a number to it's textual representation.
    /// </summary>
    /// <param name="values">The values to convert.</param>
    /// <param name="targetType">The type to target.</param>
    /// <param name="parameter">The parameter that determines the output.</param>
    /// <param name="culture">The culture.</param>
    public object? Convert(object?[] values, Type targetType, object? parameter, CultureInfo culture)
            {
                // check values exist
                if (values == null)
                {
                    return null;
                }

                if (values.Length == 1)
                {
                    // A single value is only converted to the target type, with no format applied.
                    return System.Convert.ChangeType(values[0], targetType, culture);
                }
        // values are not null, we must have two, first must implement IFormattable, second being a string
        if (values.Length >= 2 && values[0] is IFormattable value1 && values[1] is string formatString)
        {
            // Composite format strings such as "0x{0:X}" are applied as-is.
            if (formatString.Contains("{0"))
            {
                return string.Format(culture, formatString, value1);
            }

            // Get the format string.
            var format = formatString.Replace("}", "").Replace("{", "");
                        
            // Return the result formatted in the culture requested.
            return value1.ToString(format, culture);
        }
        // Null is also returned when the first value is not IFormattable.
        return null;
    }

    /// <summary>
    /// Converts a string back into an array of valid source property values.
    /// </summary>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="targetTypes">The types of the sources to convert to.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>An array of values that have been converted from the target value back to the source values.</returns>
    public object?[]? ConvertBack(object value, Type[] targetTypes, object? parameter, CultureInfo culture)
    {
        // Get the actual type
        var typeToConvertTo = targetTypes[0];

        // Check if it's nullable
        var underlyingNullable = Nullable.GetUnderlyingType(typeToConvertTo);
        // Only the first target type is used; a second source such as the format string receives
        // nothing back.
        if (underlyingNullable != null)
        {
            // Check if the value is empty
            if (value == null)
            {
                // Null is only accepted for nullable targets; non-nullable ones go on to parsing
                // and may fail.
                return new object[] { null };
            }
            // It's nullable, work with that type
            typeToConvertTo = underlyingNullable;
        }

        try
        {
            // Try to parse directlt
            var result = TryParse(value, typeToConvertTo, culture);

            // Reference comparison with the sentinel works because TryParse returns the same
            // object on failure.
            if (result != DependencyProperty.UnsetValue)
            {
                return new[] { result };
            }

            // Fall back to generic converter
            return [System.Convert.ChangeType(value, typeToConvertTo, culture)];
        }
        catch
        {
            // Give up.
            return null;
        }
    }
}
