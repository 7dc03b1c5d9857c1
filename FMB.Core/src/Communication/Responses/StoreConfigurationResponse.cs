/*
 * Extracts a numeric value from a reply's text. It finds the first tag in angle brackets followed
 * by a colon and digits, and returns those digits as a single ResponseValue with index 0.
 */
using Configurator.Shared.Functional;
using SerialPortWrapper;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace FMB.Core.Communication.Responses
{
    public static class StoreConfigurationResponse
    {
        /// <summary>
        /// For text such as "&lt;ok&gt;:12", open captures "&lt;ok&gt;" and value captures "12";
        /// only value is read below.
        /// </summary>
        private const string ResponseRegexString = "(?<open>(<\\w+>)):(?<value>(\\d+))";

        public static Maybe<List<ResponseValue>> GetResponseValues(Response responseBase)
        {
            var regex = new Regex(ResponseRegexString, RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
            Match match = regex.Match(responseBase.Text);
            List<ResponseValue> responseValues = new List<ResponseValue>();

            // Without a match the Maybe holds no value.
            if (!match.Success)
                return (List<ResponseValue>)null;
            var value = match.Groups["value"].Value;
            // Only the first match is used, so any later tag and value pairs in the text are
            // ignored.
            responseValues.Add(new ResponseValue(0, value));

            return responseValues;
        }
    }
}
