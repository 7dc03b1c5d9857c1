namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
    /// <summary>
    /// The flag byte that opens each beacon record: which optional readings follow the id.
    /// </summary>
    [Flags]
    public enum BeaconBytes : byte
    {
        Rssi = 1 << 0,
        BatteryVoltage = 1 << 1,
        Temperature = 1 << 2
    }
}
