namespace FMB.Core.Helpers.Enums;

/// <summary>
/// Ids of single status parameters; the same ids key the values of the extended status groups.
/// </summary>
public enum DeviceStatusParameterId : ushort
{
    DIN9 = 0x030C,
    StatusProtocolVersion = 0x030F,
    StatusProtocolFeatures = 0x0310,
    TetraFeatures = 0x0311,
    DtcStatus = 0x0320,
    DtcInfo = 0x0321,
    LVCAN_READ = 0x0330,
    OEM_STATE = 0x0340
}
