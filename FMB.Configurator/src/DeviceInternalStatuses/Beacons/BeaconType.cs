namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
    /// <summary>
    /// The advertising format a beacon was seen in.
    /// </summary>
    public enum BeaconType
    {
        IBeacon
    }
}
