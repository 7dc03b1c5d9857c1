/*
 * Decides whether the change-PIN action is enabled. The result is true only when the binding
 * supplies four values: two error counts, neither of them positive, and two PIN strings, neither
 * blank. Any other shape gives false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FMB.WpfCore.Converters.SimPinConverters
{
    public class ChangePinErrorsCountToEnabledMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// An int above 0, or a string that parses to an int above 0, counts as an error. Null,
        /// zero, negatives and values of any other type count as no error.
        /// </summary>
        private static bool HasErrors(object? value)
        {
            return value switch
            {
                int j when j > 0 => true,
                string s when int.TryParse(s, out var i) && i > 0 => true,
                _ => false
            };
        }

        public object Convert(object?[]? values, Type targetType, object? parameter, CultureInfo culture)
        {
            if (values is not { Length: 4 })
                return false;

            var newPayErrorsCount = values[0];
            var repeatPayErrorsCount = values[1];
            // A null or non-string PIN value disables the action, the same as a whitespace-only
            // PIN.
            if (values[2] is not string newPin || values[3] is not string repeatPin)
                return false;

            return !HasErrors(newPayErrorsCount)
                   && !HasErrors(repeatPayErrorsCount)
                   && !string.IsNullOrWhiteSpace(newPin)
                   && !string.IsNullOrWhiteSpace(repeatPin);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
