/*
 * Checks whether a string can be parsed as one of fourteen built-in types. The constructor fills a
 * dictionary that maps each type to a checker. CanConvert looks up the destination type and runs
 * that checker on the text. Each numeric, char and bool checker calls that type's TryParse and
 * discards the parsed value. The string checker accepts any input.
 */
using System;
using System.Collections.Generic;

namespace FMB.WpfCore.Converters
{
    public class TypeChecker
    {
        /// <summary>
        /// Built once per instance; its keys are the only types CanConvert can handle.
        /// </summary>
        private readonly Dictionary<Type, Func<string, bool>> _typesCheckers;

        public TypeChecker()
        {
            _typesCheckers = new Dictionary<Type, Func<string, bool>>
            {
                { typeof(bool), CheckBool },
                { typeof(byte), CheckByte },
                { typeof(sbyte), CheckSByte },
                { typeof(char), CheckChar },
                { typeof(decimal), CheckDecimal },
                { typeof(double), CheckDouble },
                { typeof(float), CheckFloat },
                { typeof(int), CheckInt },
                { typeof(uint), CheckUint },
                { typeof(long), CheckLong },
                { typeof(ulong), CheckULong },
                { typeof(short), CheckShort },
                { typeof(ushort), CheckUShort },
                { typeof(string), CheckString }
            };
        }

        /// <summary>
        /// Any text, including null or empty, can be a string, so this checker always answers true.
        /// </summary>
        private bool CheckString(string value)
        {
            return true;
        }

        private bool CheckUShort(string value)
        {
            return ushort.TryParse(value, out _);
        }

        private bool CheckShort(string value)
        {
            return short.TryParse(value, out _);
        }

        private bool CheckULong(string value)
        {
            return ulong.TryParse(value, out _);
        }

        private bool CheckLong(string value)
        {
            return long.TryParse(value, out _);
        }

        private bool CheckUint(string value)
        {
            return uint.TryParse(value, out _);
        }

        private bool CheckInt(string value)
        {
            return int.TryParse(value, out _);
        }

        private bool CheckFloat(string value)
        {
            // The float, double and decimal checkers use the current culture, so "1,5" may pass or
            // fail depending on the culture's decimal separator.
            return float.TryParse(value, out _);
        }

        private bool CheckDouble(string value)
        {
            return double.TryParse(value, out _);
        }

        private bool CheckDecimal(string value)
        {
            return decimal.TryParse(value, out _);
        }

        private bool CheckChar(string value)
        {
            // Passes only for text exactly one character long; for example, "ab" and "" both fail.
            return char.TryParse(value, out _);
        }

        private bool CheckSByte(string value)
        {
            return sbyte.TryParse(value, out _);
        }

        private bool CheckByte(string value)
        {
            return byte.TryParse(value, out _);
        }

        private bool CheckBool(string value)
        {
            // Accepts "true" or "false" in any letter case; numeric forms such as "1" fail.
            return bool.TryParse(value, out _);
        }

        /// <summary>
        /// A destination type outside the dictionary makes the indexer throw KeyNotFoundException
        /// rather than return false. A null type throws ArgumentNullException.
        /// </summary>
        public bool CanConvert(string value, Type destinationType)
        {
            return _typesCheckers[destinationType](value);
        }
    }
}
