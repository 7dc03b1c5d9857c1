/*
 * WPF validation rule that passes null or empty input and otherwise requires digits with an
 * optional single leading "+", no "00" prefix and at most 16 characters. Every failed check is
 * reported at once.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class PhoneValidationRule : ValidationRule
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

            // A single leading zero is allowed and only a double zero is rejected, e.g. "0612"
            // passes and "0044" fails.
            if (rowValue.StartsWith("00"))
            {
                message.AppendLine($"{rowValue} Phone can't start with \"00\".");
            }

            if (!Regex.IsMatch(rowValue, "^(\\+?)[0-9]+$"))
            {
                message.AppendLine($"{rowValue} Phone can consist from numbers only.");
            }

            // The limit includes the "+", so a plus sign followed by 16 digits is 17 characters
            // long and fails.
            if (rowValue.Length > 16)
            {
                message.AppendLine($"{rowValue} Phone cannot exceed limit of 16 digits per number");
            }

            var result = message.ToString();

            if (!string.IsNullOrEmpty(result))
            {
                return new ValidationResult(false, result);
            }

            return ValidationResult.ValidResult;
        }
    }
}
