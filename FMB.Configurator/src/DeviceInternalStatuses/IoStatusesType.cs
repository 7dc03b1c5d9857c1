namespace FMB.Configurator.DeviceInternalStatuses
{
    /// <summary>
    /// Where the vehicle data comes from: an LV-CAN adapter, the OBD port, or nothing known.
    /// </summary>
    public enum IoStatusesType
    {
        Unknown,
        LvCan,
        Obd
    }
}
