/*
 * WPF validation rule that checks the character count of the value against a Range such as "4-8"
 * or "8". Range is parsed again on each Validate call into minValue and maxValue, and both the
 * length check and the error text then read those fields, so the parse must come first.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class LengthValidationRule : ValidationRule
    {
        public string Range { get; set; }

        private int maxValue;
        private int minValue;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Null is measured as an empty string, so it passes only when the minimum is 0.
            var rowValue = value == null ? string.Empty : value.ToString();

            if (!ConfigurationIsValid())
            {
                return new ValidationResult(false, "Invalid configuration");
            }

            if (rowValue.Length < minValue || rowValue.Length > maxValue)
            {
                return new ValidationResult(false, FormatErrorContent());
            }

            return ValidationResult.ValidResult;
        }

        private string FormatErrorContent()
        {
            if (minValue == maxValue)
            {
                return $"Value must be {minValue} chars";
            }

            return $"Value must be {minValue}-{maxValue} chars";
        }

        private bool ConfigurationIsValid()
        {
            // Range must be set. "8" gives one part, so First and Last both parse to 8 and an
            // exact length is required; "-4" yields an empty first part that fails to parse.
            var parts = Range.Split('-');

            if (parts.Length is > 2 or < 1)
            {
                return false;
            }

            if (!int.TryParse(parts.First(), out minValue))
            {
                return false;
            }

            if (!int.TryParse(parts.Last(), out maxValue))
            {
                return false;
            }

            if (minValue > maxValue)
            {
                return false;
            }

            return true;
        }
    }
}
