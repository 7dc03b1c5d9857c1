/*
 * WPF validation rule that accepts null or empty input and otherwise requires every character to
 * be a hexadecimal digit, at any length.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class HexValidationRule : ValidationRule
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
            
            var message = new StringBuilder();

            // The pattern is anchored with ^ and $ and uses +, so one non-hex character anywhere
            // fails the value, e.g. "1A2Z".
            if (!Regex.IsMatch(rowValue, "^[0-9a-fA-F]+$"))
            {
                message.AppendLine($"{rowValue} There are some invalid characters.");
            }

            var result = message.ToString();

            return string.IsNullOrEmpty(result) ? ValidationResult.ValidResult : new ValidationResult(false, result);
        }
    }
}
