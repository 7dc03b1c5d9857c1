namespace FMB.Core.Helpers.Enums;

/// <summary>
/// State of the vehicle's OEM data, the upper 16 bits of the OEM state status value.
/// </summary>
public enum OemState : short
{
    None = 0,
    DeviceOnEnabled = 1,
    Unknown = 0xFF
}
