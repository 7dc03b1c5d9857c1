/*
 * Concrete beacon model whose BeaconType is always reported as IBeacon.
 */
namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
    public class Beacon : BeaconModelBase
    {
        public override BeaconType BeaconType => BeaconType.IBeacon;
    }
}
