/*
 * WPF validation rule that passes null and otherwise requires exactly 4 decimal digits, so, unlike
 * the optional variant, an empty value fails.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class Pin4ValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }

            var rowValue = value.ToString();
            var message = new StringBuilder();

            // empty string not allowed
            if (rowValue.Length != 4)
            {
                message.AppendLine($"{rowValue} Pin must be 4 characters. Current {rowValue.Length} characters");
            }

            var regex = new Regex("^[0-9]+$");

            // For empty input the pattern fails as well, since + needs one digit, so two lines are
            // reported and the invalid-character list is empty.
            if (!regex.IsMatch(rowValue))
            {
                var invalidChars = rowValue.Where(c => !regex.IsMatch(c.ToString())).ToArray();

                var invalidString = string.Join(",", invalidChars);

                message.AppendLine($"{rowValue} Pin has some invalid characters: {invalidString}.");
            }

            var result = message.ToString();

            return string.IsNullOrEmpty(result) ? ValidationResult.ValidResult : new ValidationResult(false, result);
        }
    }
}
