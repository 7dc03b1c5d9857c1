/*
 * WPF validation rule for an operator number. "0" is the accepted default and empty input fails.
 * Any other value must not start with zero, may have one leading "+", must otherwise be digits,
 * and may be at most 6 characters long. All failing checks are listed together.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class OperatorValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }

            var rowValue = value.ToString();
            var message = new StringBuilder();
            var isError = false;

            // isError skips the checks below, so empty input reports only this line.
            if (rowValue.Length == 0)
            {
                message.AppendLine("Operator can't be empty. Default value is \"0\"");
                isError=true;
            }

            if (rowValue.Length == 1 && int.TryParse(rowValue, out var resultInt) && resultInt == 0)
            {
                return ValidationResult.ValidResult;
            }

            if (!isError)
            {
                if (rowValue.StartsWith("0"))
                {
                    message.AppendLine($"{rowValue} Operator can't start with zero.");
                }

                if (!Regex.IsMatch(rowValue, "^(\\+?)[0-9]+$"))
                {
                    message.AppendLine($"{rowValue} Operator can consist from numbers only.");
                }

                // The length counts a leading "+", so "+123456" at 7 characters fails while
                // "123456" passes.
                if (rowValue.Length > 6)
                {
                    message.AppendLine($"{rowValue} Operator cannot exceed limit of 6 digits per number");
                }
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
