/*
 * Converts loosely typed values, often text, to a target type chosen either by Type or by type
 * name, through a lazily created single instance that holds one converter per supported type.
 * Convert looks up a converter and returns null when there is none. Otherwise the converter turns
 * null into the type's default, passes a value already of the target type through unchanged, and
 * handles the rest by parsing the value's invariant-culture text or by wrapping it. Numeric parse
 * failures become the type's default rather than exceptions.
 */
using FMB.Core.MvvmBuilder.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace FMB.Core.Helpers.Types
{
    public sealed class TypeConverter
    {
        /// <summary>
        /// Built from _convertersByType and keyed by Type.Name, compared case-insensitively.
        /// Lookups therefore use CLR names: "Int32", "Single" and "Boolean" work, while "int",
        /// "float" or "bool" find nothing and Convert returns null.
        /// </summary>
        private readonly Dictionary<string, TypeConverterBase> _convertersByName;

        /// <summary>
        /// Each type maps to its own converter instance; int? and double? reuse the converter
        /// classes of int and double.
        /// </summary>
        private readonly Dictionary<Type, TypeConverterBase> _convertersByType;

        private static TypeConverter _default;

        /// <summary>
        /// Created on first access and then reused by every static Convert call.
        /// </summary>
        public static TypeConverter Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new TypeConverter();
                }
                return _default;
            }
        }

        private TypeConverter()
        {
            _convertersByType = new Dictionary<Type, TypeConverterBase>
            {
                {
                    typeof(object),
                    new ObjectTypeConverter()
                },
                {
                    typeof(bool),
                    new BooleanTypeConverter()
                },
                {
                    typeof(string),
                    new StringTypeConverter()
                },
                {
                    typeof(byte),
                    new ByteTypeConverter()
                },
                {
                    typeof(ushort),
                    new UInt16TypeConverter()
                },
                {
                    typeof(short),
                    new Int16TypeConverter()
                },
                {
                    typeof(int?),
                    new Int32TypeConverter()
                },
                {
                    typeof(int),
                    new Int32TypeConverter()
                },
                {
                    typeof(uint),
                    new UInt32TypeConverter()
                },
                {
                    typeof(long),
                    new Int64TypeConverter()
                },
                {
                    typeof(ulong),
                    new UInt64TypeConverter()
                },
                {
                    typeof(float),
                    new FloatTypeConverter()
                },
                {
                    typeof(double?),
                    new DoubleTypeConverter()
                },
                {
                    typeof(double),
                    new DoubleTypeConverter()
                },
                {
                    typeof(Mac),
                    new MacTypeConverter()
                },
                {
                    typeof(Pin),
                    new PinTypeConverter()
                }
            };

            // int? and double? both have the Type.Name "Nullable`1", so they fall into one group
            // and First keeps only the first one enumerated; that name reaches just one of the two
            // converters.
            _convertersByName = _convertersByType.GroupBy(x => x.Key.Name, x => x.Value, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(x => x.Key, x => x.First(), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// When no converter exists, the null result is cast to T. That gives null for a reference
        /// or nullable T and throws NullReferenceException for a non-nullable value type such as
        /// decimal.
        /// </summary>
        public static T Convert<T>(object value)
        {
            return (T)Convert(typeof(T), value);
        }

        public static object Convert(Type targetType, object value)
        {
            TypeConverterBase converter = Default.Get(targetType);
            if (converter == null)
            {

                return null;
            }
            return converter.Convert(value);
        }

        public static object Convert(string targetType, object value)
        {
            TypeConverterBase converter = Default.Get(targetType);
            if (converter == null)
            {

                return null;
            }
            return converter.Convert(value);
        }

        /// <summary>
        /// Tries the exact type first. Otherwise a generic type falls back to its first type
        /// argument, so Nullable&lt;short&gt; uses the short converter, and an unknown non-generic
        /// type yields null.
        /// </summary>
        private TypeConverterBase Get(Type type)
        {
            TypeConverterBase converter;
            if (_convertersByType.TryGetValue(type, out converter))
            {
                return converter;
            }
            if (!type.IsGenericType)
            {
                return null;
            }
            type = type.GetGenericArguments().First();
            _convertersByType.TryGetValue(type, out converter);
            return converter;
        }

        private TypeConverterBase Get(string name)
        {
            TypeConverterBase converter;
            if (_convertersByName.TryGetValue(name, out converter))
            {
                return converter;
            }
            return null;
        }

        private abstract class TypeConverterBase
        {
            public abstract object Convert(object value);
        }

        /// <summary>
        /// Base for converters that compute T themselves: null becomes default(T), which is false
        /// for bool and null for string, and a value already of type T comes back unchanged, so
        /// ConvertCore only sees other types.
        /// </summary>
        private abstract class TypeConverterBase<T> : TypeConverterBase
        {
            public sealed override object Convert(object value)
            {
                if (value == null)
                {
                    return default(T);
                }
                if (value is T)
                {
                    return value;
                }
                return ConvertCore(value);
            }

            protected abstract T ConvertCore(object value);

            /// <summary>
            /// Strings pass through as they are; anything else is formatted with the invariant
            /// culture, so 1.5 becomes "1.5" whatever the machine's locale.
            /// </summary>
            protected string Text(object value)
            {
                return (value as string) ?? string.Format(CultureInfo.InvariantCulture, "{0}", value);
            }
        }

        /// <summary>
        /// Every numeric converter goes through this path, and text that fails TryParse yields
        /// default(T), so "abc" and "0" both give 0 for int. Null also yields default(T), so the
        /// converter registered for int? returns 0, not null, for a null value.
        /// </summary>
        private abstract class TryParseConverter<T> : TypeConverterBase
        {
            public sealed override object Convert(object value)
            {
                if (value == null)
                {
                    return default(T);
                }
                if (value is T)
                {
                    return value;
                }
                // Values of another numeric type go through their text: the double 1.5 becomes
                // "1.5", which NumberStyles.Integer rejects, so the int result is 0.
                string text = (value as string) ?? string.Format(CultureInfo.InvariantCulture, "{0}", value);
                T convertedValue;
                return TryParse(text, out convertedValue) ? convertedValue : default(T);
            }

            protected abstract bool TryParse(string text, out T value);
        }

        private sealed class BooleanTypeConverter : TypeConverterBase<bool>
        {
            /// <summary>
            /// Matched case-insensitively after Text, so "TRUE", "On" and the int 1 are true, while
            /// "yes", "0" and any other text are false.
            /// </summary>
            private readonly HashSet<string> _trueish = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "true", "on", "1" };

            protected override bool ConvertCore(object value)
            {
                return _trueish.Contains(Text(value));
            }
        }

        /// <summary>
        /// Returns the input untouched, including null.
        /// </summary>
        private sealed class ObjectTypeConverter : TypeConverterBase
        {
            public override object Convert(object value)
            {
                return value;
            }
        }

        private sealed class PinTypeConverter : TypeConverterBase<Pin>
        {
            /// <summary>
            /// Wraps the raw value without checking or converting it.
            /// </summary>
            protected override Pin ConvertCore(object value)
            {
                return new Pin
                {
                    Value = value
                };
            }
        }

        private sealed class MacTypeConverter : TypeConverterBase<Mac>
        {
            protected override Mac ConvertCore(object value)
            {
                return new Mac(value);
            }
        }

        private sealed class DoubleTypeConverter : TryParseConverter<double>
        {
            protected override bool TryParse(string text, out double value)
            {
                // NumberStyles.Float accepts a sign, a decimal point, an exponent and surrounding
                // whitespace but no thousands separator, so "1e3" parses as 1000 and "1,000" gives
                // 0.
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            }
        }

        private sealed class FloatTypeConverter : TryParseConverter<float>
        {
            protected override bool TryParse(string text, out float value)
            {
                return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            }
        }

        private sealed class ByteTypeConverter : TryParseConverter<byte>
        {
            protected override bool TryParse(string text, out byte value)
            {
                // NumberStyles.Integer allows only an optional sign and surrounding whitespace;
                // out-of-range text such as "300" fails here and gives 0.
                return byte.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            }
        }

        private sealed class UInt16TypeConverter : TryParseConverter<ushort>
        {
            protected override bool TryParse(string text, out ushort value)
            {
                return ushort.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            }
        }

        private sealed class UInt32TypeConverter : TryParseConverter<uint>
        {
            protected override bool TryParse(string text, out uint value)
            {
                return uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            }
        }

        private sealed class Int16TypeConverter : TryParseConverter<short>
        {
            protected override bool TryParse(string text, out short value)
            {
                return short.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            }
        }

        private sealed class Int32TypeConverter : TryParseConverter<int>
        {
            protected override bool TryParse(string text, out int value)
            {
                return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            }
        }

        private sealed class Int64TypeConverter : TryParseConverter<long>
        {
            protected override bool TryParse(string text, out long value)
            {
                return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            }
        }

        private sealed class UInt64TypeConverter : TryParseConverter<ulong>
        {
            protected override bool TryParse(string text, out ulong value)
            {
                return ulong.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            }
        }

        private sealed class StringTypeConverter : TypeConverterBase<string>
        {
            /// <summary>
            /// Reached only for values that are neither null nor strings, which become their
            /// invariant-culture text.
            /// </summary>
            protected override string ConvertCore(object value)
            {
                return Text(value);
            }
        }
    }
}
