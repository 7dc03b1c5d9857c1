/*
 * WPF validation rule that accepts null or empty input and otherwise requires exactly 12
 * hexadecimal characters with no separators. Both failures can be listed together.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class MacValidationRule : ValidationRule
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

            if (rowValue.Length != 12)
            {
                message.AppendLine($"{rowValue} Mac address must be 12 characters.");
            }
            
            // A colon-separated form such as "00:1A:2B:3C:4D:5E" fails both checks, being 17
            // characters long and containing colons.
            if (!Regex.IsMatch(rowValue, "^[0-9a-fA-F]+$"))
            {
                message.AppendLine($"{rowValue} Mac address has some invalid characters.");
            }

            var result = message.ToString();

            return string.IsNullOrEmpty(result) ? ValidationResult.ValidResult : new ValidationResult(false, result);
        }
    }
}
