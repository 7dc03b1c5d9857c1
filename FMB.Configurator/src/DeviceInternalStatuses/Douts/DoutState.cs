namespace FMB.Configurator.DeviceInternalStatuses.Douts
{
    /// <summary>
    /// State of a digital output; a status value of 0 is OFF, any other value ON.
    /// </summary>
    public enum DoutState
    {
        OFF,
        ON
    }
}
