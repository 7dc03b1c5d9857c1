// Stand-in for an FMB GPS tracker: the vehicle behind it (OBD, LV-CAN and FMS buses), its trouble
// codes, its CAN vehicle file and the LV-CAN program number scan.
using System.Text;
using FMB.Core.Helpers.Enums;
using FMB.Core.Helpers.Enums.AdvancedCommand;
using SerialPortWrapper;

namespace FmbDevice;

public partial class FmbTracker
{
    private const byte DtcRead = 1;
    private const byte DtcClear = 3;
    private const int ProgramNumberSlots = 4;

    /// <summary>
    /// Which buses reach the vehicle: an OBD adapter (also how trouble codes are read), an LV-CAN
    /// adapter and a truck's FMS interface with its tachograph.
    /// </summary>
    public bool ObdConnected { get; set; } = true;

    public bool LvCanConnected { get; set; }

    private bool FmsConnected { get; }

    private string Vin { get; } = "WVWZZZ1JZXW000001";

    private ushort EngineRpm { get; } = 850;

    /// <summary>
    /// Fuel level in percent.
    /// </summary>
    private byte FuelLevel { get; } = 62;

    private sbyte CoolantTemperature { get; } = 88;

    private byte AcceleratorPedal { get; } = 12;

    /// <summary>
    /// Distance driven in m, fuel used in 0.1 l and engine hours.
    /// </summary>
    private uint Mileage { get; } = 123_456_000;

    private uint FuelUsed { get; } = 84_500;

    private uint EngineHours { get; } = 3120;

    private string DriverCard { get; } = "LT12345678901234";

    /// <summary>
    /// Where the tracker keeps the vehicle (CAN) file; the file's first line names its vehicle.
    /// </summary>
    private string CanFilePath { get; } = "/can/vehicle.bin";

    /// <summary>
    /// "make/model/first year/last year" of the vehicle the loaded CAN file is for; empty while
    /// there is none (the reply then says it is still reading).
    /// </summary>
    private string CanFileVehicle => Files.TryGetValue(CanFilePath, out var file) ? Encoding.ASCII.GetString(file.Data).Split('\n')[0].Trim() : "";

    /// <summary>
    /// Program number the LV-CAN adapter runs, and those an auto scan finds for the vehicle.
    /// </summary>
    private ushort LvCanProgram { get; } = 246;

    private List<ushort> VehicleProgramNumbers { get; } = [246, 1127];

    /// <summary>
    /// Trouble codes the vehicle's control units report, by unit.
    /// </summary>
    private Dictionary<string, List<string>> VehicleDtcs { get; } = new()
    {
        { "7E8", ["P0301", "P0420"] }, { "7E9", ["U0100"] }
    };

    /// <summary>
    /// Trouble codes read last, and how that read ended.
    /// </summary>
    private Dictionary<string, List<string>> Dtcs { get; } = new();

    private FmcanDtcLastAttemptStatus DtcStatus { get; set; }

    /// <summary>
    /// The extended statuses of the group asked for: the data group is the truck's FMS and
    /// tachograph values and the OEM state; another group has none.
    /// </summary>
    private IEnumerable<byte[]> ExtendedStatuses(ExtendedStatusDataGroups group) => group != ExtendedStatusDataGroups.Data ? [] :
        [.. FmsStatuses(), .. TachographStatuses(), U32(Status.OemState, OemState)];

    private IEnumerable<byte[]> VehicleStatuses() =>
    [
        Text(StatusId.ObdVin, ObdConnected ? Vin : ""),
        U8(StatusId.ObdProtocol, Bit(ObdConnected)),
        U16(StatusId.LvCanProgram, LvCanConnected ? LvCanProgram : (ushort)0),
        U8(StatusId.ObdConnected, Bit(ObdConnected)),
        U8(StatusId.LvCanConnected, Bit(LvCanConnected))
    ];

    private IEnumerable<byte[]> ObdStatuses() => !ObdConnected ? [] :
    [
        U8(StatusId.ObdDtcCount, (byte)Dtcs.Sum(x => x.Value.Count)),
        I8(StatusId.ObdCoolantTemperature, CoolantTemperature),
        U16(StatusId.ObdRpm, EngineRpm),
        U8(StatusId.ObdSpeed, (byte)Speed),
        U8(StatusId.ObdThrottle, AcceleratorPedal),
        U8(StatusId.ObdFuelLevel, FuelLevel)
    ];

    private IEnumerable<byte[]> LvCanStatuses() => !LvCanConnected ? [] :
    [
        U16(StatusId.LvCanSpeed, Speed),
        U32(StatusId.LvCanFuelUsed, FuelUsed),
        U16(StatusId.LvCanRpm, EngineRpm),
        U32(StatusId.LvCanMileage, Mileage),
        U8(StatusId.LvCanFuelLevel, FuelLevel)
    ];

    private IEnumerable<byte[]> FmsStatuses() => !FmsConnected ? [] :
    [
        U16(StatusId.FmsSpeed, Speed),
        U8(StatusId.FmsFuelLevel, FuelLevel),
        U16(StatusId.FmsRpm, EngineRpm),
        U32(StatusId.FmsDistance, Mileage),
        I8(StatusId.FmsCoolantTemperature, CoolantTemperature),
        U32(StatusId.FmsEngineHours, EngineHours)
    ];

    private IEnumerable<byte[]> TachographStatuses() => !FmsConnected ? [] :
    [
        Text(StatusId.Driver1Card, DriverCard),
        U8(StatusId.Driver1State, Bit(Speed > 0)),
        U16(StatusId.TachographSpeed, Speed)
    ];

    /// <summary>
    /// Reads the trouble codes from the vehicle, or clears them there; without the OBD adapter the
    /// read finds no control unit.
    /// </summary>
    private Reply DtcCommand(byte operation)
    {
        if (!ObdConnected)
        {
            DtcStatus = FmcanDtcLastAttemptStatus.NoDataFromEcu;
            return Answer(CommandId.DtcCommand, (byte)DtcStatus);
        }

        if (operation == DtcClear)
        {
            VehicleDtcs.Clear();
        }

        Dtcs.Clear();
        if (operation == DtcRead)
        {
            foreach (var (unit, codes) in VehicleDtcs)
            {
                Dtcs[unit] = [.. codes];
            }
        }

        DtcStatus = FmcanDtcLastAttemptStatus.Success;
        return Answer(CommandId.DtcCommand, Ok);
    }

    /// <summary>
    /// The numbers the scan finds, in fixed slots, 0xFFFF for an empty one. Without LV-CAN the
    /// payload is empty.
    /// </summary>
    private Reply LvCanProgramNumbersReply()
    {
        if (!LvCanConnected)
        {
            return Answer(CommandId.GetLvCanProgramNumbers);
        }

        return Answer(CommandId.GetLvCanProgramNumbers, [.. Enumerable.Range(0, ProgramNumberSlots)
            .SelectMany(i => EndianBitConverter.GetBytes(i < VehicleProgramNumbers.Count ? VehicleProgramNumbers[i] : ushort.MaxValue))]);
    }
}
