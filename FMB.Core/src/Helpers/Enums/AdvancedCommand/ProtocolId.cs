namespace FMB.Core.Helpers.Enums.AdvancedCommand;

/// <summary>
/// Protocol id that opens every advanced frame, four big-endian bytes.
/// </summary>
public enum ProtocolId : uint
{
    FMBX = 0x464D4258
}
