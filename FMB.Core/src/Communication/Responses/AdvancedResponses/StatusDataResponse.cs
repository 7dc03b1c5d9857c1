using SerialPortWrapper;

namespace FMB.Core.Communication.Responses.AdvancedResponses;

/// <summary>
/// Reads a status reply: typed values coded like the BLE discovery frames, each keyed by its
/// 32-bit status id.
/// </summary>
internal static class StatusDataResponse
{
    public static List<ResponseValue> GetValues(AdvancedResponse response) =>
        BleDiscoverResponse.GetValues(response)
            .Select(x => new ResponseValue((uint)(ushort)x.Key, new StatusData(x.Value)))
            .ToList();
}
