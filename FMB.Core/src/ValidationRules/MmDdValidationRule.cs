/*
 * WPF validation rule for an MMDD integer. Empty, null and zero pass; otherwise the number is
 * split into month and day, each is range-checked, and both messages are reported together.
 */
using System.Globalization;
using System.Text;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class MmDdValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }
            
            var rowValue = value.ToString();
            var message = new StringBuilder();

            // allow empty value
            if (rowValue.Length == 0)
            {
                return ValidationResult.ValidResult;
            }

            // Text that does not parse adds no message and so passes. "0230" parses to 230, giving
            // month 2 and day 30.
            if (int.TryParse(rowValue, out var resultInt))
            {
                if (resultInt == 0)
                {
                    return ValidationResult.ValidResult;
                }
                
                // Extract month and day from MMDD format
                var month = resultInt / 100;
                // A short value such as "5" gives month 0 and day 5, failing the month check.
                var day = resultInt % 100;
                
                if (!MonthIsValid(month))
                {
                    message.AppendLine($"Invalid month - {month}");
                }

                if (!DayIsValid(day))
                {
                    message.AppendLine($"Invalid day - {day}");
                }
            }

            var result = message.ToString();

            return string.IsNullOrEmpty(result) ? ValidationResult.ValidResult : new ValidationResult(false, result);
        }

        public bool MonthIsValid(int month)
        {
            return month is <= 12 and > 0;
        }

        public bool DayIsValid(int date)
        {
            // Only the range 1 to 31 is checked, with no reference to the month.
            return date > 0 && date <= 31;
        }
    }
}
