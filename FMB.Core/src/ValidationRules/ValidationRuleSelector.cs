/*
 * WPF validation rule that runs a list of named checks taken from a bound name string, so one
 * binding can combine several rules. Names are split on semicolons and tried in order. Each name
 * maps to a fixed rule class, or to a length, mask or regex rule configured from the text after
 * its prefix. The first invalid result is returned; an empty name string or unknown names count as
 * valid.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Linq;

namespace FMB.Core.ValidationRules
{
    public class ValidationRuleSelector : ValidationRule
    {
        /// <summary>
        /// Length of the "regex" prefix, which is skipped to reach the pattern.
        /// </summary>
        private const short RegexCharAmount = 5;

        public ValidationRuleSelector()
        {
            // Also validates when the source updates the target, so a bound value is checked as
            // soon as it is shown.
            ValidatesOnTargetUpdated = true;
        }

        public ValidationRuleName ValidationRuleName { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty(ValidationRuleName?.Name))
                return ValidationResult.ValidResult;

            // For "hex;length(12)", the two rules run in that order, and the first invalid result
            // stops the loop.
            var validations = ValidationRuleName.Name.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            ValidationResult result = ValidationResult.ValidResult;

            foreach (var validation in validations)
            {
                result = ValidateByName(value, cultureInfo, validation);
                if (!result.IsValid)
                    return result;
            }

            return result;
        }

        private static ValidationResult ValidateByName(object value, CultureInfo cultureInfo, string validationRuleName)
        {
            // Fixed names ignore case and surrounding spaces; the prefix forms below are
            // lowercased but not trimmed.
            switch (validationRuleName.Trim().ToLowerInvariant())
            {
                case "hex":
                    return new HexValidationRule().Validate(value, cultureInfo);
                case "mac":
                    return new MacValidationRule().Validate(value, cultureInfo);
                case "pin4":
                    return new Pin4ValidationRule().Validate(value, cultureInfo);
                case "pin4optional":
                    return new Pin4OptionalValidationRule().Validate(value, cultureInfo);
                case "pin8":
                    return new Pin8ValidationRule().Validate(value, cultureInfo);
                case "pin4to8":
                    return new Pin4to8ValidationRule().Validate(value, cultureInfo);
                case "pin4to8optional":
                    return new Pin4to8OptionalValidationRule().Validate(value, cultureInfo);
                case "pin8optional":
                    return new Pin8OptionalValidationRule().Validate(value, cultureInfo);
                case "ibutton":
                    return new IButtonValidationRule().Validate(value, cultureInfo);
                case "phone":
                    return new PhoneValidationRule().Validate(value, cultureInfo);
                case "operator":
                    return new OperatorValidationRule().Validate(value, cultureInfo);
                case "numbers":
                    return new NumbersValidationRule().Validate(value, cultureInfo);
                case "rs485lls":
                    return new RS485LlsValidationRule().Validate(value, cultureInfo);
                case "dallaslls":
                    return new DallasLlsValidationRule().Validate(value, cultureInfo);
                case "vin":
                    return new VinValidationRule().Validate(value, cultureInfo);
                case "yyyymmdd":
                    return new YyyyMmDdValidationRule().Validate(value, cultureInfo);
                case "mmdd":
                    return new MmDdValidationRule().Validate(value, cultureInfo);
                case "hhmm":
                    return new HhMmValidationRule().Validate(value, cultureInfo);
                case "timestamp":
                    return new TimestampValidationRule().Validate(value, cultureInfo);
            }

            if (validationRuleName.ToLowerInvariant().StartsWith("length"))
            {
                // "length(4,8)" becomes ["4","8"]. The value fails only when every range rule
                // rejects it; a pass falls through to the valid result at the end.
                string[] rangeValuesString = validationRuleName.ToLowerInvariant().Replace("length", "").Replace("(", "").Replace(")", "").Split(',');

                bool validatorResult = rangeValuesString.Select(lengthValue => new LengthValidationRule { Range = lengthValue }.Validate(value, cultureInfo))
                    .ToList()
                    .All(x => !x.IsValid);

                if (validatorResult)
                {
                    return new ValidationResult(false, $"Length of parameter must be {string.Join(",", rangeValuesString)} chars");
                }
            }
            else if (validationRuleName.ToLowerInvariant().StartsWith("mask"))
            {
                // The mask text is lowercased along with the prefix, so "maskAB" gives the mask
                // "ab".
                var mask = validationRuleName.ToLower().Replace("mask", "");
                return new MaskValidationRule { Mask = mask }.Validate(value, cultureInfo);
            }
            else if (validationRuleName.ToLowerInvariant().StartsWith("regex"))
            {
                // The pattern keeps its case: "regex^[0-9]+$" gives "^[0-9]+$". A semicolon inside
                // a pattern would already have split the name.
                var regexString = validationRuleName.Substring(RegexCharAmount);
                return new RegexValidationRule { RegexString = regexString }.Validate(value, cultureInfo);
            }

            return ValidationResult.ValidResult;
        }
    }
}
