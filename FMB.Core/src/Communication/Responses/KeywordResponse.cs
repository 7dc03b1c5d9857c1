/*
 * Finds the security status tag in a text reply and turns its five comma-separated fields into a
 * KeywordInfo.
 */
using Configurator.Shared.Functional;
using SerialPortWrapper;
using System;

namespace FMB.Core.Communication.Responses
{
    public static class KeywordResponse
    {
        private const string SecurityStatus = "<SECSTAT>";

        public static Maybe<KeywordInfo?> GetResponseValues(Response responseBase)
        {
            var rows = responseBase.Text.Split(new[] { "\r" }, StringSplitOptions.RemoveEmptyEntries);
            if (rows.Length < 1) return default(KeywordInfo);
            foreach (var row in rows)
            {
                // The tag is matched case-insensitively, and the first row that holds it decides
                // the result; later rows are ignored.
                int index = row.IndexOf(SecurityStatus, StringComparison.OrdinalIgnoreCase);
                if (index >= 0)
                {
                    var result = row[(index + SecurityStatus.Length)..];
                    if (string.IsNullOrEmpty(result)) return default(KeywordInfo);
                    // Empty fields are dropped before counting, so "1,,0,0,0,3" still counts five.
                    // For example, "<SECSTAT>1,1,0,0,3" reads as success, secured, unauthorized,
                    // unlocked, with 3 tries left.
                    var results = result.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    if (results.Length != 5) return default(KeywordInfo);
                    return new KeywordInfo(results);
                }
            }

            return default(KeywordInfo);
        }
    }
}
