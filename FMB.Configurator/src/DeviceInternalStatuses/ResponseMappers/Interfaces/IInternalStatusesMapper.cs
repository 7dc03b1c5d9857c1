using FMB.WpfCore.InternalStatuses;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
    public interface IInternalStatusesMapper
    {
        /// <summary>
        /// Every status id the mapper knows is in the result; an id missing from the response has a
        /// status with a null Value.
        /// </summary>
        Dictionary<uint, InternalStatus> Map(List<ResponseValue> response, bool hardwareInfoContainsH3);
    }
}
