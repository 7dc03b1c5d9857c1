// Stand-in for an FMB GPS tracker: how it reads and answers the binary (advanced) frames.
using System.Buffers.Binary;
using System.Text;
using FMB.Core.Communication;
using FMB.Core.Helpers.Enums;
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
            byte[] body = [.. requestId, .. EndianBitConverter.GetBytes((ushort)reply.Id), .. EndianBitConverter.GetBytes((ushort)reply.Payload.Length), .. reply.Payload];
            Send([.. "FMBX"u8.ToArray(), .. body, .. EndianBitConverter.GetBytes(Crc16.ComputeChecksum(body))]);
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
        CommandId.GetExtendedStatusData => [Answer(id, Values(ExtendedStatuses((ExtendedStatusDataGroups)payload[0])))],
        CommandId.GetSingleParameterData => [Answer(id, SingleParameter((StatusId)EndianBitConverter.ToUInt16(payload, 0)))],
        CommandId.ResetSentDataSync or CommandId.ResetReceivedDataSync or CommandId.ResetSentSmsSync or CommandId.ResetReceivedSmsSync =>
            [ResetCounter(id)],
        CommandId.ToggleDout => [ToggleDout(payload[0], payload[1] == 1)],
        CommandId.LLSRequestFuelIdsAndValues => [Answer(id, [.. LlsSensors.SelectMany(x => (byte[])[x.Key, .. EndianBitConverter.GetBytes(x.Value)])])],
        CommandId.GetDallasTemperatureIds => [Answer(id, [.. DallasSensors.SelectMany(Be64)])],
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
        CommandId.GetLogInListIds => [Answer(id, [.. LoginIds.SelectMany(Be64)])],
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
    private static Reply Acknowledge(int frames) => new(ResponseId.Ack, EndianBitConverter.GetBytes((ushort)frames));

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

    private static byte[] Value(StatusId id, byte type, byte[] data) => [.. EndianBitConverter.GetBytes((ushort)id), type, .. data];

    private static byte[] U8(StatusId id, byte value) => Value(id, 0x00, [value]);

    private static byte[] I8(StatusId id, sbyte value) => Value(id, 0x01, [(byte)value]);

    private static byte[] I16(StatusId id, short value) => Value(id, 0x02, EndianBitConverter.GetBytes((ushort)value));

    private static byte[] U16(StatusId id, ushort value) => Value(id, 0x03, EndianBitConverter.GetBytes(value));

    private static byte[] I32(StatusId id, int value) => Value(id, 0x04, EndianBitConverter.GetBytes(value));

    private static byte[] U32(StatusId id, uint value) => Value(id, 0x05, EndianBitConverter.GetBytes((int)value));

    private static byte[] U64(StatusId id, ulong value) => Value(id, 0x07, Be64(value));

    private static byte[] F64(StatusId id, double value) => Value(id, 0x09, Be64((ulong)BitConverter.DoubleToInt64Bits(value)));

    private static byte[] Text(StatusId id, string value) => Bytes(id, Encoding.ASCII.GetBytes(value), 0x10);

    private static byte[] Bytes(StatusId id, byte[] value, byte type = 0x13) => Value(id, type, [(byte)value.Length, .. value]);

    /// <summary>
    /// An eight-byte number, most significant byte first, as EndianBitConverter writes the shorter
    /// ones.
    /// </summary>
    private static byte[] Be64(ulong value)
    {
        var bytes = new byte[8];
        BinaryPrimitives.WriteUInt64BigEndian(bytes, value);
        return bytes;
    }

    private static byte Bit(bool value) => value ? (byte)1 : (byte)0;
}
