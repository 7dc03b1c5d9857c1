namespace Jalterex.Firmware
{
    /// <summary>
    /// What a firmware update is given (ICommunication.UpdateFirmware). No member is used in this
    /// program, so it has none.
    /// </summary>
    public class FirmwareConfiguration
    {
    }
}
