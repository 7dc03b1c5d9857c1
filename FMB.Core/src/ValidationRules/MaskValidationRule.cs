/*
 * WPF validation rule that turns a comma-separated Mask into anchored regular expressions and
 * accepts the value if any one of them matches. Each mask is split into runs of digits and single
 * other characters. A digit run n becomes an optional group of exactly n hex characters, and other
 * characters must appear literally. Null and empty values pass.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FMB.Core.ValidationRules
{
    public class MaskValidationRule : ValidationRule
    {
        private const string DefaultDigitPattern = @"([0-9a-fA-F]{replace})?";
        private const string DefaultReplaceString = "replace";
        /// <summary>
        /// The capturing group keeps the separators in Split's output, so "2:2" yields "2", ":",
        /// "2".
        /// </summary>
        private static readonly Regex SplitRegex = new("([^0-9])");

        private const int PatternStartIndex = 0;
        private const string PatternStartValue = "^";
        private const string PatternEndValue = "$";

        public string Mask { private get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }

            var rowValue = value.ToString();

            if (rowValue.Length == 0)
            {
                return ValidationResult.ValidResult;
            }

            // Mask must be set. Blank entries are dropped, and if none remain no pattern is built,
            // so every non-empty value fails.
            var masks = Mask.Split(new []{','}, System.StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim());

            var patterns = new List<string>();

            foreach (var mask in masks)
            {
                var patternBuilder = new StringBuilder();
            
                foreach (var splitBlock in SplitRegex.Split(mask).Where(n => !string.IsNullOrEmpty(n)).ToList())
                {
                    if (int.TryParse(splitBlock, out _))
                    {
                        patternBuilder.Append(DefaultDigitPattern.Replace(DefaultReplaceString, splitBlock));
                    }
                    else
                    {
                        patternBuilder.Append(Regex.Escape(splitBlock));
                    }
                }

                // patternBuilder.Length is the length before "^" was added, so the +1 places "$"
                // at the very end. Example: "2:2" becomes ^([0-9a-fA-F]{2})?:([0-9a-fA-F]{2})?$,
                // which accepts "AB:CD", "AB:" and ":".
                var mViewPattern = patternBuilder.ToString().Insert(PatternStartIndex, PatternStartValue)
                    .Insert(patternBuilder.Length + 1, PatternEndValue);

                patterns.Add(mViewPattern);
            }

            foreach (var pattern in patterns)
            {
                if (Regex.IsMatch(rowValue, pattern, RegexOptions.Compiled | RegexOptions.Singleline))
                {
                    return ValidationResult.ValidResult;
                }
            }
            
            return new ValidationResult(false, "Invalid values are set.");
        }
    }
}
