// Stand-in for an FMB GPS tracker: its statuses (power, GNSS, GSM, I/O, sensors), the traffic
// counters that the reset commands zero, its digital outputs and single status parameters.
using System.Net;
using System.Text;
using FMB.Core.Conventions;
using FMB.Core.Helpers.Enums;
using FMB.Core.Helpers.Enums.AdvancedCommand;
using SerialPortWrapper;

namespace FmbDevice;

public partial class FmbTracker
{
    private static readonly StatusId[] LlsIds = [StatusId.Lls1, StatusId.Lls2, StatusId.Lls3, StatusId.Lls4, StatusId.Lls5];
    private DateTime _startedAt = DateTime.UtcNow;

    /// <summary>
    /// Status ids as the status replies key them.
    /// </summary>
    private enum StatusId : ushort
    {
        Din1 = 1, ObdDtcCount = 30, ObdCoolantTemperature = 32, ObdRpm = 36, ObdSpeed = 37, ObdThrottle = 41, ObdFuelLevel = 48,
        Dout3 = 50, Dout4 = 51, LvCanSpeed = 81, LvCanFuelUsed = 83, LvCanRpm = 85, LvCanMileage = 87, LvCanFuelLevel = 89,
        Dout1 = 179, Dout2 = 180, Lls1 = 201, Lls2 = 203, Lls3 = 210, Lls4 = 212, Lls5 = 214,
        Fix = 256, GnssState = 257, SatellitesInUse = 259, Gps = 260, Glonass = 261, Galileo = 262, Beidou = 263,
        Altitude = 264, Latitude = 265, Longitude = 266, Speed = 267, Beacons = 385,
        Modem = 512, SimState = 513, Operator = 514, SignalLevel = 515, Gprs = 516,
        Socket0Status = 517, Socket0Type = 518, Socket0Ip = 519, Socket0Port = 520, Socket0Usage = 548,
        Records = 541, DataSent = 544, DataReceived = 545, SmsSent = 546, SmsReceived = 547,
        ObdVin = 550, ObdProtocol = 551, LvCanProgram = 552, ObdConnected = 789, LvCanConnected = 790,
        DeviceTime = 771, Uptime = 772, ExternalVoltage = 773, BatteryVoltage = 774, BatteryLevel = 775, BatteryCharging = 776,
        SdCard = 777, SdCardFree = 778, SdCardSize = 779,
        FmsSpeed = 1024, FmsFuelLevel = 1027, FmsRpm = 1028, FmsDistance = 1029, FmsCoolantTemperature = 1030, FmsEngineHours = 1031,
        Driver1Card = 1056, Driver1State = 1058, TachographSpeed = 1060,
        LockStatus = 52640, LockBattery = 52650
    }

    /// <summary>
    /// Status parameters read one at a time with GetSingleParameterData.
    /// </summary>
    private static class Status
    {
        public const StatusId ProtocolVersion = (StatusId)DeviceStatusParameterId.StatusProtocolVersion;
        public const StatusId ProtocolFeatures = (StatusId)DeviceStatusParameterId.StatusProtocolFeatures;
        public const StatusId TetraFeatures = (StatusId)DeviceStatusParameterId.TetraFeatures;
        public const StatusId Din9 = (StatusId)DeviceStatusParameterId.DIN9;
        public const StatusId DtcStatus = (StatusId)DeviceStatusParameterId.DtcStatus;
        public const StatusId DtcInfo = (StatusId)DeviceStatusParameterId.DtcInfo;
        public const StatusId OemState = (StatusId)DeviceStatusParameterId.OEM_STATE;
        public const StatusId LvCanRead = (StatusId)DeviceStatusParameterId.LVCAN_READ;
    }

    /// <summary>
    /// The status protocol the tracker speaks: version 0.1 with these features.
    /// </summary>
    private byte[] StatusProtocolVersion { get; } = [0, 1];

    public StatusProtocolFeatures Features { get; } = StatusProtocolFeatures.StatusData | StatusProtocolFeatures.StatusExt
        | StatusProtocolFeatures.StatusProtocol10Commands | StatusProtocolFeatures.CheckTsmConnectionEnabled | StatusProtocolFeatures.BleScanEnabled
        | StatusProtocolFeatures.Maintenance | StatusProtocolFeatures.DallasTemperatureSensors | StatusProtocolFeatures.LogInList
        | StatusProtocolFeatures.FmsCommands | StatusProtocolFeatures.ExtendedStatusData | StatusProtocolFeatures.CanAutoScanEnabled
        | StatusProtocolFeatures.Tst100LockFunctionality | StatusProtocolFeatures.ResetSpecId | StatusProtocolFeatures.IccidBindingSupported
        | StatusProtocolFeatures.DTCsupported | StatusProtocolFeatures.DtcStatus | StatusProtocolFeatures.FileInfoRequestByPath
        | StatusProtocolFeatures.FileOperationProtocol | StatusProtocolFeatures.FileTransferViaChannel | StatusProtocolFeatures.FileTransferViaStorage
        | StatusProtocolFeatures.OemState;

    /// <summary>
    /// Vehicle features: the tracker takes a vehicle configuration (CAN) file.
    /// </summary>
    private ulong TetraFeatures { get; } = 1UL << (int)TetraFeatureBits.VehicleConf;

    /// <summary>
    /// Supply voltages in mV; the battery charges while the external supply is above it.
    /// </summary>
    public uint ExternalVoltage { get; set; } = 12800;

    private uint BatteryVoltage { get; } = 4000;

    private bool SdCard { get; } = true;

    private ulong SdCardSize { get; } = 4UL << 30;

    /// <summary>
    /// Satellites in view per system; a fix needs four in use.
    /// </summary>
    private byte GpsSatellites { get; } = 8;

    private byte GlonassSatellites { get; } = 5;

    private byte GalileoSatellites { get; } = 3;

    private byte BeidouSatellites { get; }

    private double Latitude { get; } = 54.6872;

    private double Longitude { get; } = 25.2797;

    private short Altitude { get; } = 112;

    /// <summary>
    /// Speed in km/h, as GNSS and the vehicle buses report it.
    /// </summary>
    private ushort Speed { get; }

    private uint OperatorCode { get; } = 24602;

    /// <summary>
    /// GSM signal level, 0 (none) to 5.
    /// </summary>
    private byte SignalLevel { get; } = 4;

    private uint Records { get; } = 12;

    /// <summary>
    /// GPRS traffic in bytes and SMS counts since the last reset.
    /// </summary>
    private ulong DataSent { get; set; } = 48213;

    private ulong DataReceived { get; set; } = 9120;

    private uint SmsSent { get; set; } = 3;

    private uint SmsReceived { get; set; } = 5;

    private bool Ignition { get; } = true;

    /// <summary>
    /// Digital outputs DOUT1 to DOUT4, switched by the toggle command.
    /// </summary>
    public bool[] Douts { get; } = new bool[4];

    /// <summary>
    /// Digital input 9, which tells that the tracker takes a vehicle (LV-CAN) file.
    /// </summary>
    private bool Din9 { get; } = true;

    /// <summary>
    /// The OEM state in the upper half and its reason in the lower: the vehicle's own data is on
    /// while a CAN file is loaded.
    /// </summary>
    private uint OemState => (uint)(CanFileVehicle.Length > 0 ? FMB.Core.Helpers.Enums.OemState.DeviceOnEnabled : FMB.Core.Helpers.Enums.OemState.None) << 16;

    /// <summary>
    /// Fuel level sensors on the RS-485 bus: address to fuel level.
    /// </summary>
    public SortedDictionary<byte, ushort> LlsSensors { get; } = new() { { 1, 1520 }, { 2, 830 } };

    /// <summary>
    /// 1-Wire ids of the Dallas temperature sensors on the bus.
    /// </summary>
    public List<ulong> DallasSensors { get; } = [0x28FF64A1C3160402, 0x28FF3B72B5160455];

    /// <summary>
    /// Beacons in range: UUID (32 hex digits), major, minor and signal strength in dBm.
    /// </summary>
    private List<(string Uuid, ushort Major, ushort Minor, sbyte Rssi)> Beacons { get; } =
        [("E2C56DB5DFFB48D2B060D0F5A71096E0", 1, 7, -61), ("FDA50693A4E24FB1AFCFC6EB07647825", 10, 2, -78)];

    /// <summary>
    /// Whether the Iridium satellite modem (TSM) answers.
    /// </summary>
    public bool TsmConnected { get; set; } = true;

    private byte SatellitesInUse => (byte)Math.Min(GpsSatellites + GlonassSatellites + GalileoSatellites + BeidouSatellites, 12);

    private bool SimReady => SimStatusText == "WORKING";

    private IEnumerable<byte[]> ProtocolStatuses() =>
    [
        Bytes(Status.ProtocolVersion, StatusProtocolVersion),
        U64(Status.ProtocolFeatures, (ulong)Features),
        U64(Status.TetraFeatures, TetraFeatures)
    ];

    private IEnumerable<byte[]> DeviceStatuses() =>
    [
        U32(StatusId.DeviceTime, (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds()),
        U32(StatusId.Uptime, (uint)(DateTime.UtcNow - _startedAt).TotalSeconds),
        U32(StatusId.ExternalVoltage, ExternalVoltage),
        U32(StatusId.BatteryVoltage, BatteryVoltage),
        U8(StatusId.BatteryLevel, (byte)Math.Clamp(((int)BatteryVoltage - 3500) / 7, 0, 100)),
        U8(StatusId.BatteryCharging, Bit(ExternalVoltage > BatteryVoltage)),
        U8(StatusId.SdCard, Bit(SdCard)),
        U64(StatusId.SdCardFree, SdCard ? SdCardSize - (ulong)SdFiles.Sum(x => x.Value.Data.Length) : 0),
        U64(StatusId.SdCardSize, SdCard ? SdCardSize : 0)
    ];

    private IEnumerable<byte[]> GnssStatuses() =>
    [
        U8(StatusId.Fix, Bit(SatellitesInUse >= 4)),
        U8(StatusId.GnssState, 0),
        U8(StatusId.SatellitesInUse, SatellitesInUse),
        U8(StatusId.Gps, GpsSatellites),
        U8(StatusId.Glonass, GlonassSatellites),
        U8(StatusId.Galileo, GalileoSatellites),
        U8(StatusId.Beidou, BeidouSatellites),
        I16(StatusId.Altitude, Altitude),
        F64(StatusId.Latitude, Latitude),
        F64(StatusId.Longitude, Longitude),
        U16(StatusId.Speed, Speed)
    ];

    /// <summary>
    /// Socket 0 is the server connection of parameters 2004 (address), 2005 (port) and 2006
    /// (0 TCP, 1 UDP); it is open while GPRS is up and the address is an IP address.
    /// </summary>
    private IEnumerable<byte[]> GsmStatuses()
    {
        var gprs = SimReady && SignalLevel > 0;
        var serverOpen = gprs & IPAddress.TryParse(Parameters.GetValueOrDefault(2004, ""), out var server);
        return
        [
            U8(StatusId.Modem, 1),
            U8(StatusId.SimState, Bit(!SimReady)),
            U32(StatusId.Operator, OperatorCode),
            U8(StatusId.SignalLevel, SignalLevel),
            U8(StatusId.Gprs, Bit(gprs)),
            U8(StatusId.Socket0Status, Bit(serverOpen)),
            U8(StatusId.Socket0Type, byte.TryParse(Parameters.GetValueOrDefault(2006), out var type) ? type : (byte)0),
            U32(StatusId.Socket0Ip, serverOpen ? BitConverter.ToUInt32(server!.GetAddressBytes()) : 0),
            U16(StatusId.Socket0Port, ushort.TryParse(Parameters.GetValueOrDefault(2005), out var port) ? port : (ushort)0),
            U8(StatusId.Socket0Usage, 0),
            U32(StatusId.Records, Records),
            U64(StatusId.DataSent, DataSent),
            U64(StatusId.DataReceived, DataReceived),
            U32(StatusId.SmsSent, SmsSent),
            U32(StatusId.SmsReceived, SmsReceived)
        ];
    }

    /// <summary>
    /// DOUTs, beacons, fuel level sensors and the status and battery of every connected lock.
    /// </summary>
    private IEnumerable<byte[]> IoStatuses() =>
    [
        U8(StatusId.Din1, Bit(Ignition)),
        U8(StatusId.Dout1, Bit(Douts[0])),
        U8(StatusId.Dout2, Bit(Douts[1])),
        U8(StatusId.Dout3, Bit(Douts[2])),
        U8(StatusId.Dout4, Bit(Douts[3])),
        Bytes(StatusId.Beacons, [.. Beacons.SelectMany(x => (byte[])[0x01, .. Convert.FromHexString(x.Uuid), .. EndianBitConverter.GetBytes(x.Major), .. EndianBitConverter.GetBytes(x.Minor), (byte)x.Rssi])]),
        .. LlsSensors.Values.Zip(LlsIds, (level, id) => U16(id, level)),
        .. ConnectedLocks.SelectMany(x => (byte[][])
        [
            U8(StatusId.LockStatus + (ushort)(30 * x.Key), (byte)(x.Value.Locked ? 1 : 2)),
            U8(StatusId.LockBattery + (ushort)(30 * x.Key), x.Value.Battery)
        ])
    ];

    /// <summary>
    /// A reset command zeroes its counter.
    /// </summary>
    private Reply ResetCounter(CommandId id)
    {
        switch (id)
        {
            case CommandId.ResetSentDataSync:
                DataSent = 0;
                break;
            case CommandId.ResetReceivedDataSync:
                DataReceived = 0;
                break;
            case CommandId.ResetSentSmsSync:
                SmsSent = 0;
                break;
            default:
                SmsReceived = 0;
                break;
        }

        return Answer(id, Ok);
    }

    private Reply ToggleDout(byte index, bool on)
    {
        if (index >= Douts.Length)
        {
            return Answer(CommandId.ToggleDout, Error);
        }

        Douts[index] = on;
        return Answer(CommandId.ToggleDout, Ok);
    }

    /// <summary>
    /// One status parameter, as a typed value; an unknown one gives its id alone.
    /// </summary>
    private byte[] SingleParameter(StatusId id) => id switch
    {
        Status.ProtocolVersion => Bytes(id, StatusProtocolVersion),
        Status.ProtocolFeatures => U64(id, (ulong)Features),
        Status.Din9 => U8(id, Bit(Din9)),
        Status.DtcStatus => I32(id, (int)DtcStatus),
        Status.DtcInfo => Text(id, string.Join(";", Dtcs.Select(x => $"{x.Key}:{string.Join(",", x.Value)}"))),
        Status.OemState => U32(id, OemState),
        Status.LvCanRead => Bytes(id, [Bit(CanFileVehicle.Length == 0), .. Encoding.ASCII.GetBytes(CanFileVehicle)]),
        _ => EndianBitConverter.GetBytes((ushort)id)
    };

    /// <summary>
    /// Formatting empties the SD card; without a card it fails.
    /// </summary>
    private Reply FormatSdCard()
    {
        foreach (var path in SdFiles.Select(x => x.Key).ToList())
        {
            Files.Remove(path);
        }

        return Answer(CommandId.FormatFileSystem, SdCard ? Ok : Error);
    }
}
