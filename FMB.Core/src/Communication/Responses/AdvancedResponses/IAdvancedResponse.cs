/*
 * Exposes a reply's response id, its declared ushort payload length and its payload bytes.
 */
namespace FMB.Core.Communication.Responses.AdvancedResponses;

public interface IAdvancedResponse
{
    Helpers.Enums.AdvancedCommand.ResponseId ResponseId { get; }

    ushort PayloadLength { get; }

    byte[] Payload { get; }
}
