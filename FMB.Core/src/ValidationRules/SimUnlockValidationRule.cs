/*
 * WPF rule for an unlock code: empty input is accepted, and any other text must be hexadecimal and
 * at least 64 characters long.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class SimUnlockValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }

            var input = value.ToString();
            if (string.IsNullOrEmpty(input))
            {
                return ValidationResult.ValidResult;
            }

            if(input.Length == 0)
            {
                return ValidationResult.ValidResult;
            }

            // Characters are checked before length, so a short "xyz" reports invalid characters.
            if (!Regex.IsMatch(input, "^[0-9a-fA-F]+$"))
            {
                return new ValidationResult(false, "There are some invalid characters");
            }

            // Only the lower bound is tested, so a 70-digit hex string passes.
            if (input.Length < 64)
            {
                return new ValidationResult(false, "Unlock code must be 64 characters long");
            }

            return ValidationResult.ValidResult;
        }
    }
}
