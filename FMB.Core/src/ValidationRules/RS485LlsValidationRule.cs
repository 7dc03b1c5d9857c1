/*
 * WPF validation rule that passes null but rejects empty input, and requires an integer from 0 to
 * 254. It stops at the first failed check.
 */
using System.Globalization;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class RS485LlsValidationRule : ValidationRule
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
                return new ValidationResult(false, "Value can't be empty");
            }

            // int.TryParse accepts surrounding whitespace and a leading sign, so " +7 " passes.
            // Values beyond the int range fail to parse.
            if (!int.TryParse(rowValue, out var val))
            {
                return new ValidationResult(false, "Value must be a number");
            }

            if (val is < 0 or > 254)
            {
                return new ValidationResult(false, "Value must be between 0 and 254");
            }

            return ValidationResult.ValidResult;
        }
    }
}
