/*
 * WPF validation rule that requires a non-empty keyword to be at least 4 characters long and made
 * only of letters or digits.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class KeywordValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }

            var rowValue = value.ToString();

            if (rowValue.Length < 4 && rowValue.Length != 0)
            {
                return new ValidationResult(false, "Keyword is too short.");
            }

            // All returns true for an empty string, so empty input passes. char.IsLetterOrDigit
            // also accepts non-Latin letters.
            if (!rowValue.All(char.IsLetterOrDigit))
            {
                return new ValidationResult(false, "Keyword can be letters and digits only.");
            }

            return ValidationResult.ValidResult;
        }
    }
}
