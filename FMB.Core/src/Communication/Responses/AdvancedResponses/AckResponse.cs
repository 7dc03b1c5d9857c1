using AdvancedCommand = FMB.Core.Helpers.Enums.AdvancedCommand;
using SerialPortWrapper;

namespace FMB.Core.Communication.Responses.AdvancedResponses;

/// <summary>
/// Represents advanced response which length dependence on the sent command and meaning which is specific to that command.
/// </summary>
public static class AckResponse
{
    /// <summary>
    /// Reads the count from a payload of 1, 2 or 4 bytes; any other length or a non-ack response
    /// gives false and 0.
    /// </summary>
    public static bool TryParse(AdvancedResponse response, out int responseCount)
    {
        if (response.ResponseId != AdvancedCommand.ResponseId.Ack)
        {
            responseCount = 0;
            return false;
        }

        switch (response.Payload.Length)
        {
            case 1:
                responseCount = response.Payload[0];
                return true;
            case 2:
                responseCount = EndianBitConverter.ToUInt16(response.Payload, 0);
                return true;
            case 4:
                // A 4-byte value above int.MaxValue comes out negative.
                responseCount = EndianBitConverter.ToInt32(response.Payload, 0);
                return true;
            default:
                responseCount = 0;
                return false;
        }
    }
}
