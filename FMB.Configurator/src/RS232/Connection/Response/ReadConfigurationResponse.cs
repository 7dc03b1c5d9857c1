/*
 * Parses a configuration read reply. The reply is an opening tag, numeric key:value lines, a
 * closing tag, then a colon and the expected number of values. It is accepted only when its row
 * count equals that number; each row is then split at its first colon into a key and a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FunctionalExtensions;
using SerialPortWrapper.Response;

namespace FMB.Configurator.RS232.Connection.Response
{
    public class ReadConfigurationResponse : ResponseValueBase<List<ResponseValue>>
    {
        private const string ResponseRegexString =
            @"(?<open>(<\w+>))\s+(?<params>((\d+:(.+)?)\s+))+(?<close>(<\w+>))(:)(?<total>(\d+))";

        private const string BodyRegexString = @"(?<key>((\w+))):(?<value>((.)+))\s+";
        
        /// <summary>
        /// Set only by a call to GetResponseValues whose match succeeds; after a failed match it
        /// keeps its earlier value, which starts at 0.
        /// </summary>
        public int TotalValues { get; private set; }

        public ReadConfigurationResponse(byte[] bytes) : base(bytes)
        {
        }
        
        public override Maybe<List<ResponseValue>> GetResponseValues()
        {
            var regex = new Regex(ResponseRegexString,
                RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
            var matches = regex.Match(ResponseText);


            var open = matches.Groups["open"].Value;
            var close = matches.Groups["close"].Value;
            // For a repeated group, Value is the text of its last capture only.
            var body = matches.Groups["params"].Value;
            // With no match there is no total, so an empty result is given.
            if (!matches.Success)
            {
                return (List<ResponseValue>) null;
            }
            // A digit string beyond the int range throws OverflowException here.
            TotalValues = Convert.ToInt32(matches.Groups["total"].Value);

            var responseRows = body.Split(new[] {"\r"}, System.StringSplitOptions.RemoveEmptyEntries);

            // Example: total 2 with rows "101:5" and "102:abc" passes and yields the pairs (101,
            // 5) and (102, abc). Any other row count returns null.
            if (responseRows.Count() != TotalValues)
            {
                return (List<ResponseValue>) null;
            }


            var responseValues = new List<ResponseValue>();

            foreach (var row in responseRows)
            {
                var separatorIndex = row.IndexOf(":", 0, StringComparison.InvariantCultureIgnoreCase);
                if (separatorIndex >= 1)
                {
                    var key = row.Substring(0, separatorIndex);
                    var value = row.Substring(separatorIndex + 1);

                    responseValues.Add(new ResponseValue(key, value));
                }
            }

            return responseValues;
        }
    }
}
