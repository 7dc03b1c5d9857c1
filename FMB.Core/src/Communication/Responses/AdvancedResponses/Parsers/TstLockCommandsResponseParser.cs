/*
 * Reads a lock-command response of exactly two payload bytes, where only the second byte matters.
 * 0x10 is success and is returned as the int 16; every other value becomes a failed Result.
 */
using Configurator.Shared.Functional;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    public static class TstLockCommandsResponseParser
    {
        public static Result<int> GetValue(AdvancedResponse response)
        {
            if (!response.IsValid)
                return Result.Fail<int>("Invalid response");
            if (response.PayloadLength != 0x2)
                return Result.Fail<int>("Invalid payload length");

            // Byte 0 is not examined. Codes 0x01 to 0x04 get their own messages, and anything else
            // reports an unknown error.
            var returnCode = response.Payload[1];

            switch (returnCode)
            {
                case 0x01:
                    return Result.Fail<int>("Lock not discovered");
                case 0x02:
                    return Result.Fail<int>("No response from lock");
                case 0x03:
                    return Result.Fail<int>("Invalid password");
                case 0x04:
                    return Result.Fail<int>("Unknown error");
                case 0x10:
                    return Result.Ok<int>(returnCode);
                default:
                   return Result.Fail<int>("Unknown error");
            }
        }
    }
}
