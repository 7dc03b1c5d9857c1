/*
 * WPF rule for a 17-character vehicle identification number. Empty input passes, and length and
 * character errors are collected into one message.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class VinValidationRule : ValidationRule
    {
        /// <summary>
        /// Allows digits and capital letters only, and the lookahead rejects I, Q or O anywhere in
        /// the text.
        /// </summary>
        private static readonly Regex EldRegex = new Regex("^(?!.*[IQO])[0-9A-Z]+$", RegexOptions.Compiled | RegexOptions.Singleline);

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
                return ValidationResult.ValidResult;

            var input = value.ToString();
            var errorMessageStringBuilder = new StringBuilder();

            if (input.Length == 0)
                return ValidationResult.ValidResult;

            if (input.Length != 17)
                errorMessageStringBuilder.AppendLine($"{input} ELD VIN must be 17 characters. Current {input.Length} characters");

            if (!EldRegex.IsMatch(input))
            {
                // Each character is tested alone against the same pattern, so "a" and "O" are both
                // listed as invalid.
                var invalidCharArray = input.Where(c => !EldRegex.IsMatch(c.ToString())).ToArray();
                var invalidCharString = string.Join(",", invalidCharArray);
                errorMessageStringBuilder.AppendLine($"{input} ELD VIN has some invalid characters: {invalidCharString}.");
            }

            var errorMessage = errorMessageStringBuilder.ToString();
            // Both problems can appear together, one per line.
            return string.IsNullOrEmpty(errorMessage) ? ValidationResult.ValidResult : new ValidationResult(false, errorMessage);
        }
    }
}
