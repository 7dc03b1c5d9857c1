/*
 * Parses a connect reply into DeviceInfo. The reply text is first matched as an opening tag,
 * whitespace-terminated key:value lines and a closing tag. The captured lines are then matched
 * again one by one to pull out keys and values, which DeviceInfo maps to its properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FunctionalExtensions;
using SerialPortWrapper.Response;

namespace FMB.Configurator.RS232.Connection.Response
{
    public class ConnectResponse : ResponseValueBase<DeviceInfo>
    {
        private const string ResponseRegexString =
            @"(?<open>(<\w+>))\s+(?<params>((\w+:(.+)?)\s+))+(?<close>(<\w+>))";

        private const string BodyRegexString = @"(?<key>((\w+))):(?<value>(((\w|\.|\,|\s)+)?))\s+";

        public ConnectResponse(byte[] bytes) : base(bytes)
        {
        }

        public override Maybe<DeviceInfo> GetResponseValues()
        {
            var regex = new Regex(ResponseRegexString,
                RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
            var matches = regex.Match(ResponseText);

            var open = matches.Groups["open"].Value;
            var close = matches.Groups["close"].Value;
            // Captures holds every repetition of the params group, while the group's Value alone
            // would hold only the last one, so all captures are joined.
            var body = string.Concat(matches.Groups["params"].Captures.Cast<Capture>().Select(c => c.Value));

            var formatRegex = new Regex(BodyRegexString,
                RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
            var parameters = formatRegex.Matches(body);

            // If the outer match fails, the body is an empty string, so this branch also covers
            // replies that do not match at all. The null converts to the Maybe return type.
            if (parameters.Count == 0)
            {
                return (DeviceInfo)null;
            }

            var responseValues = new List<ResponseValue>();

            foreach (Match m in parameters)
            {
                var key = m.Groups["key"].Value;
                var value = m.Groups["value"].Value;

                responseValues.Add(new ResponseValue(key, value));
            }

            return new DeviceInfo(responseValues);
        }
    }
}
