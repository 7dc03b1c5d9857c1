/*
 * WPF validation rule that accepts the single character "0" or exactly 16 hexadecimal characters.
 * Empty input fails, null passes, and a non-hex value lists its offending characters in the
 * message. A private helper parses the text to bytes, reverses them and tests for a zero CRC.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Linq;

namespace FMB.Core.ValidationRules
{
    public class IButtonValidationRule : ValidationRule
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

            // Empty input records an error and sets isError, which skips the length and hex checks
            // below, so only this one line is reported.
            if (rowValue.Length == 0)
            {
                message.AppendLine("IButton must be 16 characters long or \"0\"");
                isError = true;
            }

            // default value
            if (rowValue.Length == 1 && int.TryParse(rowValue, out var resultInt) && resultInt == 0)
            {
                return ValidationResult.ValidResult;
            }

            if (!isError)
            {
                if (rowValue.Length != 16)
                {
                    message.AppendLine($"{rowValue} IButton must be 16 characters. Current {rowValue.Length} characters");
                }

                var regex = new Regex("^[0-9a-fA-F]+$");

                if (!regex.IsMatch(rowValue))
                {
                    // Each character is tested alone against the same anchored pattern. Example:
                    // "12XZ" gives "X,Z".
                    var invalidChars = rowValue.Where(c => !regex.IsMatch(c.ToString())).ToArray();

                    var invalidString = string.Join(",", invalidChars);

                    message.AppendLine($"{rowValue} IButton has some invalid characters: {invalidString}.");
                }
            }

            var result = message.ToString();

            return string.IsNullOrEmpty(result) ? ValidationResult.ValidResult : new ValidationResult(false, result);
        }

        private bool CheckCrc(string row)
        {
            var bytes = CRC16_Maxim.HexToBytes(row);

            // need to swap values back for calculation
            System.Array.Reverse(bytes);

            var crc = CRC16_Maxim.ComputeChecksum(bytes);

            // True only when the checksum over the reversed bytes is zero.
            return crc == 0;
        }
    }
}
