/*
 * Pulls the first "<tag>:digits" match from a reply and returns its digits as a single value under
 * key 0.
 */
using SerialPortWrapper;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace FMB.Core.Communication.Responses
{
    public static class SetParametersResponse
    {
        private const string ResponseRegexString = "(?<open>(<\\w+>)):(?<value>(\\d+))";

        public static List<ResponseValue> GetResponseValues(Response responseBase)
        {
            var regex = new Regex(ResponseRegexString, RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
            Match match = regex.Match(responseBase.Text);
            List<ResponseValue> responseValues = new List<ResponseValue>();
            // With no match, the group value is an empty string and the list still holds that one
            // entry.
            var value = match.Groups["value"].Value;
            responseValues.Add(new ResponseValue(0, value));

            return responseValues;
        }
    }
}
