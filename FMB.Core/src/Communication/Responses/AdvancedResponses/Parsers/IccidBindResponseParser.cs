/*
 * Turns a one-byte ICCID bind response into an IccidBindReturnCode. It fails with a prefixed
 * message when the response is null, not valid, of the wrong size, or carries a byte that is not a
 * member of the enum.
 */
using Configurator.Shared.Functional;
using FMB.Core.Helpers.Enums;
using FMB.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    public static class IccidBindResponseParser
    {
        public static Result<IccidBindReturnCode> GetValue(AdvancedResponse response)
        {
            if (response == null)
                return Result.Fail<IccidBindReturnCode>(GetErrorMessage("Response is null"));
            if (!response.IsValid)
                return Result.Fail<IccidBindReturnCode>(GetErrorMessage($"Invalid response"));
            if (response.PayloadLength != 0x01)
                return Result.Fail<IccidBindReturnCode>(GetErrorMessage($"Invalid payload size. Expected 1, received {response.PayloadLength}"));
            
            // The byte is checked against the enum's defined members before the cast, so an
            // unlisted value becomes a failure rather than an undefined enum value.
            if (!System.Enum.IsDefined(typeof(IccidBindReturnCode), response.Payload[0]))
                return Result.Fail<IccidBindReturnCode>(GetErrorMessage($"Unknown status. Expected one from: 0, 1, received {response.Payload[0]}"));

            return Result.Ok((IccidBindReturnCode)response.Payload[0]);
        }

        private static string GetErrorMessage(string error)
        {
            return "An error occured while parsing ICCID bind status ACK. " + error;
        }
    }
}
