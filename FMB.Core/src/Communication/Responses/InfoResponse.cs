/*
 * Extracts device info, or the text after a code version marker, from a reply whose rows are
 * separated by carriage returns.
 */
using Configurator.Shared.Functional;
using SerialPortWrapper;
using System;
using System.Collections.Generic;

namespace FMB.Core.Communication.Responses
{
    public static class InfoResponse
    {
        private const string RowStart = "cfg_info:";
        private const string BlueNrgStart = "Code Version:";

        public static Maybe<DeviceInfo?> GetResponseValues(Response responseBase)
        {
            string[] rows = responseBase.Text.Split(new[] { "\r" }, StringSplitOptions.RemoveEmptyEntries);
            // Fewer than two non-empty rows yields the default result.
            if (rows.Length < 2) return default(DeviceInfo);
            List<ResponseValue> responseValues = new();
            foreach (string row in rows)
            {
                if (row.Length < RowStart.Length) continue;
                // The first nine characters, the length of "cfg_info:", are dropped without being
                // compared. "cfg_info:3:12345" then gives key "3" and value "12345". A row with no
                // colon after the prefix, or with a colon right at its start, is skipped.
                string realRow = row.Substring(RowStart.Length);
                int index = realRow.IndexOf(":", 0, StringComparison.Ordinal);
                if (index < 1) continue;
                string key = realRow.Substring(0, index);
                string value = realRow.Substring(index + 1);
                if (string.IsNullOrEmpty(key)) continue;
                responseValues.Add(new ResponseValue(key, value));
            }

            DeviceInfo deviceInfo = new DeviceInfo(responseValues);
            // A result missing either SIM status is replaced by null.
            return deviceInfo.Valid ? deviceInfo : null;
        }

        public static Maybe<string> GetBlueNrgInfo(Response responseBase)
        {
            string[] rows = responseBase.Text.Split(new[] { "\r" }, StringSplitOptions.RemoveEmptyEntries);
            if (rows.Length < 1) return string.Empty;
            foreach (string row in rows)
            {
                // Returns the text after the first "Code Version:" in the first row that contains
                // it, keeping any leading space; if no row has it, the result is an empty string.
                if (row.Contains(BlueNrgStart))
                    return row.Substring(row.IndexOf(BlueNrgStart) + BlueNrgStart.Length);
            }

            return string.Empty;
        }
    }
}
