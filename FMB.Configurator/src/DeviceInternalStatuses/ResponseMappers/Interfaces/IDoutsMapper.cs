/*
 * Contract for building the digital output list from status replies, given dynamic output support.
 */
using FMB.Configurator.DeviceInternalStatuses.Douts;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
    public interface IDoutsMapper
    {
        ICollection<Dout> Map(List<ResponseValue> response, bool dynamicDoutsSupported);
    }
}
