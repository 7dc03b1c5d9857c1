/*
 * Bindable model for a numeric PIN whose validation depends on a minimum length and an optional
 * flag, both fixed at construction. Assigned values are stored as their ToString text. The indexer
 * reports the first failing rule for Value, and equality compares that text ordinally.
 */
using FMB.Core.MvvmBuilder.Interfaces;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using WPF.Base;

namespace FMB.Core.MvvmBuilder.Models
{
    public class Pin : Model, IDataErrorInfo, IEquatable<Pin>, IParameter
    {
        private readonly int _minLength;
        private readonly bool _optional;
        private string _value;

        /// <summary>
        /// Leaves the minimum length at 0 and optional at false, and sets no value.
        /// </summary>
        public Pin()
        {
        }

        public Pin(int minLength, string value, bool optional)
        {
            _minLength = minLength;
            _optional = optional;
            Value = value;
        }

        public string this[string columnName]
        {
            get
            {
                var errorMessage = string.Empty;
                // Other columns report no error, and neither does an empty or null value when the
                // PIN is optional.
                if (!string.Equals(columnName, nameof(Value), StringComparison.Ordinal) || (string.IsNullOrEmpty(_value) && _optional))
                {
                    return errorMessage;
                }

                if (_optional && _value.Length == 0)
                {
                    return errorMessage;
                }

                if (!_optional && _value.Length == 0)
                {
                    return "Pin must be filled.";
                }

                // Length is tested before digits, so "12a" with a minimum of 4 reports too short
                // rather than non-numeric.
                if (_value.Length < _minLength)
                {
                    return "Pin is too short.";
                }

                if (!Regex.IsMatch(_value, "^[0-9]+$"))
                {
                    return "Pin must be only numbers.";
                }

                return errorMessage;
            }
        }

        public string Error { get; }

        public bool Equals(Pin other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            // This is an ordinal, case-sensitive text match.
            return string.Equals(_value, other._value, StringComparison.Ordinal);
        }

        public object Value
        {
            get => _value;
            set => SetProperty(ref _value, value.ToString());
        }
    }
}
