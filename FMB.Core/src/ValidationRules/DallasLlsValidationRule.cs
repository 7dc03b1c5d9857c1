/*
 * WPF validation rule that accepts null, empty or "0" and otherwise requires exactly 16
 * hexadecimal characters. Each failed check adds its own line to the message, so one value can
 * report both problems.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class DallasLlsValidationRule : ValidationRule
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

            // "0" is accepted before the length and hex checks run, so it counts as valid even
            // though it is one character long.
            if (rowValue.Equals("0"))
            {
                return ValidationResult.ValidResult;
            }

            var message = new StringBuilder();

            if (rowValue.Length != 16)
            {
                message.AppendLine($"{rowValue} Must be 16 characters long.");
            }

            if (!Regex.IsMatch(rowValue, "^[0-9a-fA-F]+$"))
            {
                message.AppendLine($"{rowValue} There are some invalid characters.");
            }

            var result = message.ToString();

            // An empty builder means no check failed. Example: "12G" yields two lines, one for the
            // length and one for the G.
            return string.IsNullOrEmpty(result) ? ValidationResult.ValidResult : new ValidationResult(false, result);
        }
    }
}
