/*
 * Maps a one-byte ICCID unlock response to IccidUnlockReturnCode, using the same checks as the
 * bind parsers: non-null, valid, exactly one payload byte, and a value defined in the enum.
 */
using Configurator.Shared.Functional;
using FMB.Core.Helpers.Enums;
using FMB.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    public static class IccidUnlockResponseParser
    {
        public static Result<IccidUnlockReturnCode> GetValue(AdvancedResponse response)
        {
            if (response == null)
                return Result.Fail<IccidUnlockReturnCode>(GetErrorMessage("Response is null"));
            if (!response.IsValid)
                return Result.Fail<IccidUnlockReturnCode>(GetErrorMessage($"Invalid response"));
            // PayloadLength must be exactly 1, so both empty and longer payloads fail.
            if (response.PayloadLength != 0x01)
                return Result.Fail<IccidUnlockReturnCode>(GetErrorMessage($"Invalid payload size. Expected 1, received {response.PayloadLength}"));

            // A byte outside the enum's members fails here, with the received value in the
            // message, instead of being cast.
            if (!System.Enum.IsDefined(typeof(IccidUnlockReturnCode), response.Payload[0]))
                return Result.Fail<IccidUnlockReturnCode>(GetErrorMessage($"Unknown status. Expected one from: 0, 1, received {response.Payload[0]}"));

            return Result.Ok((IccidUnlockReturnCode)response.Payload[0]);
        }

        private static string GetErrorMessage(string error)
        {
            return "An error occured while parsing ICCID bind status ACK. " + error;
        }
    }
}
