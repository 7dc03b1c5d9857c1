/*
 * Reflection and formatting helpers for enum values: reading an attribute or its Description from
 * the member a value names, and turning the value into bytes.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace FMB.Core.Helpers.Extensions
{
    public static class EnumExtensions
    {
        public static T GetAttributeOfType<T>(this Enum enumVal) where T : Attribute
        {
            var type = enumVal.GetType();
            // Looks the member up by name, so the value must name one declared member; a flags
            // combination or an undefined number finds none, and indexing [0] throws.
            var memInfo = type.GetMember(enumVal.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            return (attributes.Length > 0) ? (T)attributes[0] : null;
        }
        public static string GetAttributeOfTypeDescription(this Enum enumVal)
        {
            var type = enumVal.GetType();
            var memInfo = type.GetMember(enumVal.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
            return (attributes.Length > 0) ? ((DescriptionAttribute)attributes[0]).Description : null;
        }

        public static byte[] Value(this Enum enumValue)
        {
            // "X" pads to the width of the underlying type, so an int-based value 0x1A2B gives
            // "00001A2B" and the bytes 00 00 1A 2B, most significant first.
            var enumValuedString = enumValue.ToString("X");

            return Enumerable.Range(0, enumValuedString.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(enumValuedString.Substring(x, 2), 16))
                .ToArray();
        }
    }
}
