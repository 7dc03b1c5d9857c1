/*
 * WPF validation rule that passes null and otherwise requires one or more decimal digits, naming
 * each offending character in the message.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class NumbersValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }

            var rowValue = value.ToString();

            var regex = new Regex("^[0-9]+$");

            // Empty text fails too, since + needs at least one digit, and its list of invalid
            // characters is then empty. "-5" reports "-".
            if (!regex.IsMatch(rowValue))
            {
                var invalidChars = rowValue.Where(c => !regex.IsMatch(c.ToString())).ToArray();

                var invalidString = string.Join(",", invalidChars);

                return new ValidationResult(false, $"{rowValue} Value has some invalid characters: {invalidString}.");
            }

            return ValidationResult.ValidResult;
        }
    }
}
