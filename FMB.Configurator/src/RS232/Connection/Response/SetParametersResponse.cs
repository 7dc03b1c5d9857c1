/*
 * Reads the reply to a set-parameters command as an opening tag, a colon and a number. It returns
 * that number as a single value under key 0.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FunctionalExtensions;
using SerialPortWrapper.Response;

namespace FMB.Configurator.RS232.Connection.Response
{
    public class SetParametersResponse : ResponseValueBase<List<ResponseValue>>
    {
        private const string ResponseRegexString = @"(?<open>(<\w+>)):(?<value>(\d+))";

        public SetParametersResponse(byte[] bytes) : base(bytes)
        {
        }

        public override Maybe<List<ResponseValue>> GetResponseValues()
        {
            var regex = new Regex(ResponseRegexString,
                RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
            var matches = regex.Match(ResponseText);

            var responseValues = new List<ResponseValue>();

            var open = matches.Groups["open"].Value;
            var value = matches.Groups["value"].Value;

            // The list always holds exactly one entry. When the reply does not match, the group
            // value is an empty string, so the entry's value is empty rather than missing.
            responseValues.Add(new ResponseValue(0, value));

            return (Maybe<List<ResponseValue>>)responseValues;
        }
    }
}
