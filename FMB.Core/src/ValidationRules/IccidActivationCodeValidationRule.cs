/*
 * WPF validation rule that accepts null or empty input and otherwise requires decimal digits only,
 * at least 8 of them. The first failing check returns at once, so only one message is ever shown.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class IccidActivationCodeValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }

            var rowValue = value.ToString();

            if (string.IsNullOrEmpty(rowValue))
            {
                return ValidationResult.ValidResult;
            }

            if (rowValue.Length == 0)
            {
                return ValidationResult.ValidResult;
            }
            
            // Digits are checked before length, so "12a" reports invalid characters rather than
            // its length.
            if (!Regex.IsMatch(rowValue, "^[0-9]+$"))
            {
                return new ValidationResult(false, $"There are some invalid characters");
            }

            // Only a minimum is enforced, so "123456789" passes.
            if (rowValue.Length < 8)
            {
                return new ValidationResult(false, $"Activation code must be 8 characters long");
            }

            return ValidationResult.ValidResult;
        }
    }
}
