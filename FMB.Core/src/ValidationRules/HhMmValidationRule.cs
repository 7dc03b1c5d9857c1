/*
 * WPF validation rule for a time written as an HHMM integer. Empty, null or zero pass; otherwise
 * the number is split into hours and minutes and checked by three helpers, and every failing
 * helper adds its own line to the message.
 */
using System.Globalization;
using System.Text;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class HhMmValidationRule : ValidationRule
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

            // Text that int.TryParse rejects adds no message and therefore passes. Leading zeros
            // vanish, so "0930" becomes 930, giving hours 9 and minutes 30.
            if (int.TryParse(rowValue, out var resultInt))
            {
                if (resultInt == 0)
                {
                    return ValidationResult.ValidResult;
                }
                
                // Extract hours and minutes from HHMM format
                var hours = resultInt / 100;
                // Example: 2359 gives 23 and 59; 2460 gives 24 and 60, failing both the minutes
                // and the full-time check. A negative value such as -30 gives hours 0 and minutes
                // -30, failing the minutes check.
                var minutes = resultInt % 100;
                
                if (!HoursAreValid(hours))
                {
                    message.AppendLine($"Invalid hour - {hours}");
                }

                if (!MinutesAreValid(minutes))
                {
                    message.AppendLine($"Invalid minutes - {minutes}");
                }

                if (!FullTimeIsValid(hours, minutes))
                {
                    message.AppendLine($"Invalid time - {hours} {minutes}");
                }
            }

            var result = message.ToString();

            return string.IsNullOrEmpty(result) ? ValidationResult.ValidResult : new ValidationResult(false, result);
        }

        // 24:00 is valid, 24:59 - is not
        public bool FullTimeIsValid(int hours, int minutes)
        {
            // Hour 24 passes only with minutes of 0 or below; any hour under 24 passes here,
            // leaving the range checks to the other two helpers.
            return hours < 24 || minutes <= 0;
        }

        public static bool HoursAreValid(int hours)
        {
            // Allows 0 through 24 inclusive; hour 24 is limited further by FullTimeIsValid.
            return hours <= 24 && hours >= 0;
        }

        public static bool MinutesAreValid(int minutes)
        {
            return minutes >= 0 && minutes <= 59;
        }
    }
}
