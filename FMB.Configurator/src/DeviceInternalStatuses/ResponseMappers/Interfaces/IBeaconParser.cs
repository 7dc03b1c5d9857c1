using FMB.Configurator.DeviceInternalStatuses.Beacons;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
    public interface IBeaconParser
    {
        /// <summary>
        /// Reads the beacon records of a beacon list status; a record cut short ends the list.
        /// </summary>
        ICollection<BeaconModelBase> Parse(byte[] data);
    }
}
