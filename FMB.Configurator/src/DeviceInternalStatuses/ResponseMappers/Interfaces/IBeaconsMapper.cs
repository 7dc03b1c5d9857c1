/*
 * Contract for turning the combined status replies into the beacons model.
 */
using FMB.Configurator.DeviceInternalStatuses.Beacons;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
    public interface IBeaconsMapper
    {
        BeaconsModel Map(List<ResponseValue> response);
    }
}
