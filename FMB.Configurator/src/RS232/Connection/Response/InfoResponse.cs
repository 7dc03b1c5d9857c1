/*
 * Parses an info reply into DeviceInfo. The reply is made of rows separated by carriage returns,
 * each starting with "cfg_info:" and followed by key:value.
 */
using System.Collections.Generic;
using FunctionalExtensions;
using SerialPortWrapper.Response;

namespace FMB.Configurator.RS232.Connection.Response
{
    public class InfoResponse : ResponseValueBase<DeviceInfo>
    {
        private const string rowStart = "cfg_info:";

        public InfoResponse(byte[] bytes) : base(bytes)
        {
        }

        public override Maybe<DeviceInfo> GetResponseValues()
        {
            var responseRows = ResponseText.Split(new[] {"\r"}, System.StringSplitOptions.RemoveEmptyEntries);
            // Fewer than two non-empty rows is treated as no answer; the null converts to the
            // Maybe return type.
            if (responseRows.Length < 2) return (DeviceInfo) null;

            var responseValues = new List<ResponseValue>();

            foreach (var fullRow in responseRows)
            {
                // The prefix is cut off by length, not compared, so each row must be at least nine
                // characters long. Example: "cfg_info:3:abc" gives key "3" and value "abc"; only
                // the first colon splits, so later colons stay in the value.
                var row = fullRow.Substring(rowStart.Length);
                var separatorIndex = row.IndexOf(":", 0);
                if (separatorIndex >= 1)
                {
                    var key = row.Substring(0, separatorIndex);
                    var value = row.Substring(separatorIndex + 1);

                    if(!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                        responseValues.Add(new ResponseValue(key, value));
                }
            }

            return new DeviceInfo(responseValues);
        }
    }
}
