/*
 * Formats a value as text, giving double and float a fixed invariant-culture format and passing
 * every other type to Convert.ToString.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace FMB.Core.Helpers.Types
{
    public class TypeConverterToString
    {
        private static readonly Dictionary<Type, Func<object, string>> TypeConverters = new Dictionary<Type, Func<object, string>>
        {
            {typeof(double), Double},
            {typeof(float), Float}
        };

        public static string ConvertValue(object value)
        {
            // The lookup uses the exact runtime type, and a null value throws
            // NullReferenceException at GetType.
            if (!TypeConverters.TryGetValue(value.GetType(), out Func<object, string>? converter))
                return Convert.ToString(value);

            return converter(value);
        }

        private static string Float(object value)
        {
            // Up to 15 decimals, no trailing zeros and always a dot as the separator, so 2.50f
            // gives "2.5" and 3.0f gives "3".
            return ((float)value).ToString("0.###############", CultureInfo.InvariantCulture);
        }

        public static string Double(object value)
        {
            return ((double)value).ToString("0.###############", CultureInfo.InvariantCulture);
        }
    }

}
