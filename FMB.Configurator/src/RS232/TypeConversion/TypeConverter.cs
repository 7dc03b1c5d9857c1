/*
 * Maps a target property type to a converter that turns an arbitrary value into that type by
 * parsing its string form. The static constructor registers one converter for each of nine
 * primitive types. Convert looks up the exact type and returns null when none is registered, which
 * callers treat as an unsupported type. The converters shown here never fail: null or unparsable
 * input yields the zero of their type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FMB.Configurator.RS232.TypeConversion
{
    public static class TypeConverter
    {
        private static readonly Dictionary<Type, TypeConverterBase> TypeConverters;

        static TypeConverter()
        {
            TypeConverters = new Dictionary<Type, TypeConverterBase>();

            RegisterConverter(typeof(bool), new BooleanTypeConvertr());
            RegisterConverter(typeof(string), new StringTypeConvertr());
            RegisterConverter(typeof(int), new Int32TypeConvertr());
            RegisterConverter(typeof(uint), new UInt32TypeConvertr());
            RegisterConverter(typeof(ushort), new UInt16TypeConvertr());
            RegisterConverter(typeof(byte), new ByteTypeConvertr());
            RegisterConverter(typeof(short), new ShortTypeConvertr());
            RegisterConverter(typeof(float), new FloatTypeConvertr());
            RegisterConverter(typeof(double), new DoubleTypeConvertr());
        }

        private static void RegisterConverter(Type targetType, TypeConverterBase converter)
        {
            // A repeated registration replaces the earlier converter, so the last one for a type
            // wins.
            if (TypeConverters.Any(pair => pair.Key == targetType))
            {
                TypeConverters.Remove(targetType);
            }

            TypeConverters.Add(targetType, converter);
        }

        public static object Convert(Type targetType, object value)
        {
            // Lookup is by exact Type, so int? or an enum finds nothing; a missing key gives the
            // default pair, whose Value is null.
            var returnObject = TypeConverters.FirstOrDefault(pair => pair.Key == targetType).Value;
            if (returnObject == null)
            {
                return null;
            }

            return returnObject.Convert(value);
        }
    }

    public abstract class TypeConverterBase
    {
        public abstract object Convert(object value);
    }

    public class DoubleTypeConvertr : TypeConverterBase
    {
        public override object Convert(object value)
        {
            if (value == null)
            {
                return 0d;
            }

            // NumberStyles.Float with a null provider parses by the current culture, so "1.5"
            // gives 1.5 only where '.' is the decimal separator and yields 0 otherwise.
            if (!double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, 
                null, out double outValue))
            {
                return 0d;
            }

            return outValue;
        }
    }

    public class FloatTypeConvertr : TypeConverterBase
    {
        public override object Convert(object value)
        {
            if (value == null)
            {
                return 0f;
            }

            // Uses the default styles and the current culture, which also accept thousands
            // separators, unlike the double converter.
            if (!float.TryParse(value.ToString(), out float outValue))
            {
                return 0f;
            }

            return outValue;
        }
    }

    public class ShortTypeConvertr : TypeConverterBase
    {
        public override object Convert(object value)
        {
            if (value == null)
            {
                return (short)0;
            }

            // Out-of-range text fails the parse, so "70000" becomes 0 rather than wrapping.
            if (!short.TryParse(value.ToString(), out short outValue))
            {
                return (short)0;
            }

            return outValue;
        }
    }

    public class ByteTypeConvertr : TypeConverterBase
    {
        public override object Convert(object value)
        {
            if (value == null)
            {
                return (byte)0;
            }

            // Only 0 to 255 parse, so "300" or "-1" yields 0.
            if (!byte.TryParse(value.ToString(), out byte outValue))
            {
                return (byte)0;
            }

            return outValue;
        }
    }
}
