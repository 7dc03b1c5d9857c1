/*
 * WPF rule checking an eight-digit number as year 2000–2900, month 1–12 and day 1–31, listing
 * every failing part.
 */
using System.Globalization;
using System.Text;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class YyyyMmDdValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
                return ValidationResult.ValidResult;

            var input = value.ToString();
            var errorMessageStringBuilder = new StringBuilder();

            if (input.Length == 0)
                return ValidationResult.ValidResult;

            // Text that does not parse as an integer gets no checks and passes.
            if (int.TryParse(input, out var inputInt))
            {
                // 12345678 splits into 1234, 56 and 78 by integer division and remainder, so both
                // the year and the month fail.
                var yyyy = inputInt / 10000;
                var mm = inputInt % 10000 / 100;
                var dd = inputInt % 100;

                if (!YearIsValid(yyyy))
                    errorMessageStringBuilder.AppendLine($"Invalid year - {yyyy}");

                if (!MonthIsValid(mm))
                    errorMessageStringBuilder.AppendLine($"Invalid month - {mm}");

                if (!DayIsValid(dd))
                    errorMessageStringBuilder.AppendLine($"Invalid day - {dd}");
            }

            var errorMessage = errorMessageStringBuilder.ToString();
            return string.IsNullOrEmpty(errorMessage) ? ValidationResult.ValidResult : new ValidationResult(false, errorMessage);
        }

        public bool MonthIsValid(int month) => month <= 12 && month > 0;

        /// <summary>
        /// The day range ignores the month, so month 02 with day 31 passes.
        /// </summary>
        public bool DayIsValid(int date) => date > 0 && date <= 31;

        public bool YearIsValid(int year) => year <= 2900 && year >= 2000;
    }
}
