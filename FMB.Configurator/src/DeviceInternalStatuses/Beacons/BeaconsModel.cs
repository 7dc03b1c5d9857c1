namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
    /// <summary>
    /// The beacons the device reported in its last status reply.
    /// </summary>
    public class BeaconsModel
    {
        public ICollection<BeaconModelBase> Beacons { get; set; } = new List<BeaconModelBase>();
    }
}
