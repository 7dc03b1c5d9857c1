// Stand-in for an FMB GPS tracker: how it reads and answers the binary (advanced) frames.
using System.Text;
using FMB.Core.Communication;
using FMB.Core.Helpers.Enums.AdvancedCommand;
using SerialPortWrapper;

namespace FmbDevice;

public partial class FmbTracker
{
    /// <summary>
    /// A frame the tracker sends: its reply id and payload.
    /// </summary>
    private readonly record struct Reply(ResponseId Id, byte[] Payload);

    /// <summary>
    /// Frames the tracker understands are answered with the frames their handler gives (some with
    /// none); any other frame, or one with a bad CRC, gets no answer.
    /// </summary>
    private void AnswerFrame(byte[] frame)
    {
        if (frame.Length < 14 || Crc16.ComputeChecksum(frame[4..^2]) != EndianBitConverter.ToUInt16(frame, frame.Length - 2))
        {
            return;
        }

        var requestId = frame[4..8];
        var commandId = (CommandId)EndianBitConverter.ToUInt16(frame, 8);
        foreach (var reply in Replies(commandId, frame[12..^2]))
        {
            byte[] body = [.. requestId, .. Be((ushort)reply.Id, 2), .. Be((ushort)reply.Payload.Length, 2), .. reply.Payload];
            Send([.. "FMBX"u8.ToArray(), .. body, .. Be(Crc16.ComputeChecksum(body), 2)]);
        }
    }

    private IEnumerable<Reply> Replies(CommandId id, byte[] payload) => id switch
    {
        CommandId.GetStatusData => [Answer(id, Values([.. ProtocolStatuses(), .. DeviceStatuses(), .. GnssStatuses(), .. GsmStatuses(), .. VehicleStatuses()]))],
        CommandId.GetDeviceInfo => [Answer(id, Values(DeviceStatuses()))],
        CommandId.GetGnssInfo => [Answer(id, Values(GnssStatuses()))],
        CommandId.GetGsmInfo => [Answer(id, Values(GsmStatuses()))],
        CommandId.GetIoInfo => [Answer(id, Values(IoStatuses()))],
        CommandId.GetObdInfo => [Answer(id, Values(ObdStatuses()))],
        CommandId.GetLvCanInfo => [Answer(id, Values(LvCanStatuses()))],
        CommandId.GetFmsInfo => [Answer(id, Values(FmsStatuses()))],
        CommandId.GetTachographInfo => [Answer(id, Values(TachographStatuses()))],
        CommandId.GetExtendedStatusData => [Answer(id, Values([.. FmsStatuses(), .. TachographStatuses(), U8(Status.OemState, OemState)]))],
        CommandId.GetSingleParameterData => [Answer(id, SingleParameter((StatusId)EndianBitConverter.ToUInt16(payload, 0)))],
        CommandId.ResetSentDataSync or CommandId.ResetReceivedDataSync or CommandId.ResetSentSmsSync or CommandId.ResetReceivedSmsSync =>
            [ResetCounter(id)],
        CommandId.ToggleDout => [ToggleDout(payload[0], payload[1] == 1)],
        CommandId.LLSRequestFuelIdsAndValues => [Answer(id, [.. LlsSensors.SelectMany(x => (byte[])[x.Key, .. Be(x.Value, 2)])])],
        CommandId.GetDallasTemperatureIds => [Answer(id, [.. DallasSensors.SelectMany(x => Be(x, 8))])],
        CommandId.CheckTsmConnection => [Answer(id, TsmConnected ? Ok : Error)],
        CommandId.FormatFileSystem => [FormatSdCard()],
        CommandId.StartReadAcc => [StartAccCapture(payload[0])],
        CommandId.StopReadAcc => [StopAccCapture()],
        CommandId.GetAccResult => UploadAccSamples(),
        CommandId.FileManagementRequest => ManageFile(payload),
        CommandId.FileDataStart or CommandId.FileData => ReceiveFileData(id, payload),
        CommandId.FileDownloadAck => DownloadAck(payload),
        CommandId.ScanBtBleDevices => BleDiscover(),
        CommandId.ConnectToBtBleDevice => BleServices(payload),
        CommandId.DtcCommand => [DtcCommand(payload[0])],
        CommandId.ScanCan => [Answer(id, LvCanConnected ? Ok : Error)],
        CommandId.GetLvCanProgramNumbers => [LvCanProgramNumbersReply()],
        CommandId.ConnectToLock or CommandId.UpdateLockStatus or CommandId.UnlockLock or CommandId.LockPasswordChange => [LockCommand(id, payload)],
        CommandId.GetIccidBindStatus => [Answer(id, (byte)IccidBindStatus)],
        CommandId.IccidBind => [Answer(id, BindIccid(Encoding.ASCII.GetString(payload)))],
        CommandId.IccidUnlock => [Answer(id, UnlockIccid(Encoding.ASCII.GetString(payload)))],
        CommandId.GetLogInListIds => [Answer(id, [.. LoginIds.SelectMany(x => Be(x, 8))])],
        CommandId.ResetSpecId => [ResetSpecId()],
        _ => []
    };

    /// <summary>
    /// A command's own reply: its id is the command's id + 1.
    /// </summary>
    private static Reply Answer(CommandId id, params byte[] payload) => new((ResponseId)((ushort)id + 1), payload);

    /// <summary>
    /// The shared acknowledgement that counts the frames that follow it.
    /// </summary>
    private static Reply Acknowledge(int frames) => new(ResponseId.Ack, Be((ushort)frames, 2));

    /// <summary>
    /// Device status of a reply: 0 is success, anything else an error code.
    /// </summary>
    private static byte[] Ok => [0];

    private static byte[] Error => [1];

    /// <summary>
    /// A list of typed values: a count, then each value as id, type tag, length for variable
    /// types, and data.
    /// </summary>
    private static byte[] Values(IEnumerable<byte[]> values)
    {
        var list = values.ToList();
        return [(byte)list.Count, .. list.SelectMany(x => x)];
    }

    private static byte[] Value(StatusId id, byte type, byte[] data) => [.. Be((ushort)id, 2), type, .. data];

    private static byte[] U8(StatusId id, byte value) => Value(id, 0x00, [value]);

    private static byte[] I8(StatusId id, sbyte value) => Value(id, 0x01, [(byte)value]);

    private static byte[] I16(StatusId id, short value) => Value(id, 0x02, Be((ushort)value, 2));

    private static byte[] U16(StatusId id, ushort value) => Value(id, 0x03, Be(value, 2));

    private static byte[] I32(StatusId id, int value) => Value(id, 0x04, Be((uint)value, 4));

    private static byte[] U32(StatusId id, uint value) => Value(id, 0x05, Be(value, 4));

    private static byte[] U64(StatusId id, ulong value) => Value(id, 0x07, Be(value, 8));

    private static byte[] F64(StatusId id, double value) => Value(id, 0x09, Be((ulong)BitConverter.DoubleToInt64Bits(value), 8));

    private static byte[] Text(StatusId id, string value) => Bytes(id, Encoding.ASCII.GetBytes(value), 0x10);

    private static byte[] Bytes(StatusId id, byte[] value, byte type = 0x13) => Value(id, type, [(byte)value.Length, .. value]);

    /// <summary>
    /// The low size bytes of a number, most significant first.
    /// </summary>
    private static byte[] Be(ulong value, int size) =>
        [.. Enumerable.Range(0, size).Select(i => (byte)(value >> (8 * (size - 1 - i))))];

    private static byte Bit(bool value) => value ? (byte)1 : (byte)0;
}
