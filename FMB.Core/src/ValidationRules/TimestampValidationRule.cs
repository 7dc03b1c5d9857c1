using System.Globalization;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    /// <summary>
    /// Accepts "0", or a decimal number with no leading zero that fits in an unsigned 32-bit value.
    /// </summary>
    public class TimestampValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
                return ValidationResult.ValidResult;

            var input = value.ToString();

            // "0" is checked before the leading-zero rule, which would otherwise reject it.
            if (input.Equals("0"))
                return ValidationResult.ValidResult;

            if (input.Length == 0)
                return new ValidationResult(false, "Timestamp must have value or be \"0\"");

            // This also rejects "00" and "0123", so each value has one spelling.
            if (input.StartsWith('0'))
                return new ValidationResult(false, "Timestamp cannot start with zeros");

            long time;
            // Parsing as long lets values above uint.MaxValue be caught by the range check rather
            // than failing the parse; a leading minus sign parses here, so negative values are
            // rejected alongside non-numeric input.
            if (!long.TryParse(input, out time) || time < 0)
                return new ValidationResult(false, "Timestamp must be numeric expression");

            if (time > uint.MaxValue)
                return new ValidationResult(false, $"Timestamp can not exceed value of 4'294'967'295");

            return ValidationResult.ValidResult;
        }
    }
}
