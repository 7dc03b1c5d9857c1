/*
 * Wraps one 12-hex-digit address as a bindable model that reports validation errors through
 * IDataErrorInfo and compares by its stored text. Whatever object is assigned is kept as its
 * ToString text, and the indexer checks that text each time it is asked.
 */
using FMB.Core.MvvmBuilder.Interfaces;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using WPF.Base;

namespace FMB.Core.MvvmBuilder.Models
{
    public class Mac : Model, IDataErrorInfo, IEquatable<Mac>, IParameter
    {
        private string _value;

        public Mac(object value)
        {
            Value = value;
        }

        /// <summary>
        /// Only Value is checked. Empty text passes, and the length must be 12 before characters
        /// are tested, so "00-1A-2B-3C" reports a length error, not a character error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (!string.Equals(columnName, nameof(Value), StringComparison.Ordinal))
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(_value))
                {
                    return string.Empty;
                }

                if (_value.Length != 12)
                {
                    return "Mac address must be 12 characters.";
                }

                if (!Regex.IsMatch(_value, "^[0-9a-fA-F]+$"))
                {
                    return "Mac address has some invalid characters.";
                }

                return string.Empty;
            }
        }

        public string Error { get; }

        public bool Equals(Mac other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            // The comparison is ordinal, so "AABBCC001122" and "aabbcc001122" are not equal.
            return string.Equals(_value, other._value, StringComparison.Ordinal);
        }

        public object Value
        {
            get => _value;
            set => SetProperty(ref _value, value.ToString());
        }
    }
}
