// Stand-in for an FMB GPS tracker: its answers to the binary (advanced) frames.
using System.Buffers.Binary;
using FMB.Core.Communication;
using FMB.Core.Conventions;
using FMB.Core.Helpers.Enums;
using FMB.Core.Helpers.Enums.AdvancedCommand;
using SerialPortWrapper;

namespace FmbDevice;

public partial class FmbTracker
{
    /// <summary>
    /// The status protocol the tracker speaks: version 0.1 with these features.
    /// </summary>
    public byte[] StatusProtocolVersion { get; set; } = [0, 1];

    public StatusProtocolFeatures Features { get; set; } = StatusProtocolFeatures.StatusData | StatusProtocolFeatures.StatusExt
        | StatusProtocolFeatures.StatusProtocol10Commands | StatusProtocolFeatures.Maintenance;

    /// <summary>
    /// Frames the tracker understands are answered with one or more frames; any other frame,
    /// or one with a bad CRC, gets no answer.
    /// </summary>
    private void AnswerFrame(byte[] frame)
    {
        if (frame.Length < 14 || Crc16.ComputeChecksum(frame[4..^2]) != EndianBitConverter.ToUInt16(frame, frame.Length - 2))
        {
            return;
        }

        var requestId = frame[4..8];
        var commandId = (CommandId)EndianBitConverter.ToUInt16(frame, 8);
        var payload = frame[12..^2];
        foreach (var (responseId, replyPayload) in Replies(commandId, payload))
        {
            Send(Frame(requestId, responseId, replyPayload));
        }
    }

    private IEnumerable<(ResponseId, byte[])> Replies(CommandId commandId, byte[] payload)
    {
        switch (commandId)
        {
            case CommandId.GetStatusData:
                yield return (ResponseId.StatusData, Values(
                    Value(DeviceStatusParameterId.StatusProtocolVersion, StatusProtocolVersion),
                    Value(DeviceStatusParameterId.StatusProtocolFeatures, (long)Features)));
                break;
            case CommandId.GetSingleParameterData when (DeviceStatusParameterId)EndianBitConverter.ToUInt16(payload, 0) is DeviceStatusParameterId.StatusProtocolFeatures:
                yield return (ResponseId.GetSingleParameterDataAck, Value(DeviceStatusParameterId.StatusProtocolFeatures, (long)Features));
                break;
        }
    }

    private static byte[] Frame(byte[] requestId, ResponseId responseId, byte[] payload)
    {
        byte[] body = [.. requestId, .. EndianBitConverter.GetBytes((ushort)responseId), .. EndianBitConverter.GetBytes((ushort)payload.Length), .. payload];
        return [.. "FMBX"u8.ToArray(), .. body, .. EndianBitConverter.GetBytes(Crc16.ComputeChecksum(body))];
    }

    /// <summary>
    /// A list of typed values: a count, then each value as id, type tag, length for byte arrays,
    /// and data.
    /// </summary>
    private static byte[] Values(params byte[][] values) => [(byte)values.Length, .. values.SelectMany(x => x)];

    private static byte[] Value(DeviceStatusParameterId id, byte[] data) =>
        [.. EndianBitConverter.GetBytes((ushort)id), 0x13, (byte)data.Length, .. data];

    private static byte[] Value(DeviceStatusParameterId id, long data)
    {
        var bytes = new byte[8];
        BinaryPrimitives.WriteInt64BigEndian(bytes, data);
        return [.. EndianBitConverter.GetBytes((ushort)id), 0x07, .. bytes];
    }
}
