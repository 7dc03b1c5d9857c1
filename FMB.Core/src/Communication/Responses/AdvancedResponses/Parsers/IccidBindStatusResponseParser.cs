/*
 * Reads a single-byte ICCID bind status and returns it as an IccidBindStatus value. The null,
 * validity, one-byte length and defined-member checks run in that order, and the first one that
 * fails decides the message.
 */
using Configurator.Shared.Functional;
using FMB.Core.Helpers.Enums;
using System;
using System.Linq;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    public static class IccidBindStatusResponseParser
    {
        public static Result<IccidBindStatus> GetValue(AdvancedResponse response)
        {
            // Null is tested first because IsValid is read on the response right after.
            if (response == null)
                return Result.Fail<IccidBindStatus>(GetErrorMessage("Response is null"));
            if (!response.IsValid)
                return Result.Fail<IccidBindStatus>(GetErrorMessage($"Invalid response"));
            if (response.PayloadLength != 0x01)
                return Result.Fail<IccidBindStatus>(GetErrorMessage($"Invalid payload size. Expected 1, received {response.PayloadLength}"));

            if (!System.Enum.IsDefined(typeof(IccidBindStatus), response.Payload[0]))
                return Result.Fail<IccidBindStatus>(GetErrorMessage($"Unknown status. Expected one from: 0, 1, 2, 3, 4, received {response.Payload[0]}"));

            // The cast is reached only after Enum.IsDefined has accepted the byte.
            return Result.Ok((IccidBindStatus)response.Payload[0]);
        }

        private static string GetErrorMessage(string error)
        {
            return "An error occured while parsing ICCID bind status ACK. " + error;
        }
    }
}
