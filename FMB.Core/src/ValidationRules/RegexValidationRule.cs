/*
 * WPF validation rule that passes null or empty input and otherwise tests the value against the
 * pattern set in RegexString.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class RegexValidationRule : ValidationRule
    {
        public string RegexString { private get; set; }
        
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

            // Regex.IsMatch succeeds on a match anywhere in the text, so the pattern needs ^ and $
            // to test the whole value. RegexString must be set, because a null pattern throws.
            if (!Regex.IsMatch(rowValue, RegexString))
            {
                message.AppendLine($"{rowValue} There are some invalid characters.");
            }

            var result = message.ToString();

            return string.IsNullOrEmpty(result) ? ValidationResult.ValidResult : new ValidationResult(false, result);
        }
    }
}
