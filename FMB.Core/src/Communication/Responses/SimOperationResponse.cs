/*
 * Parses the first row of a SIM PIN operation reply into an operation code and a result code.
 */
using Configurator.Shared.Functional;
using System;

namespace FMB.Core.Communication.Responses;

public static class SimOperationResponse
{
    public static Maybe<SimOperationInfo?> GetResponseValues(SerialPortWrapper.Response responseBase)
    {
        var rows = responseBase.Text.Split(new[] { "\r" }, StringSplitOptions.RemoveEmptyEntries);
        if (rows.Length < 1) return default(SimOperationInfo);

        // Splitting on colons must give exactly the tag and the payload, so
        // "<SIMPIN_OP_RESULT>:1,0" passes while a row with a second colon is rejected. The payload
        // then needs exactly two comma-separated codes.
        var keyValues = rows[0].Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
        if (keyValues.Length != 2) return default(SimOperationInfo);

        if (!string.Equals(keyValues[0], "<SIMPIN_OP_RESULT>", StringComparison.OrdinalIgnoreCase)) return default(SimOperationInfo);

        var results = keyValues[1].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

        return results.Length != 2 ? default(SimOperationInfo) : new SimOperationInfo(results[0], results[1]);
    }
}
