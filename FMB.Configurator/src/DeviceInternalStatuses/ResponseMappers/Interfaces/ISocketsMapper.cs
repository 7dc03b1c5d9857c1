/*
 * Contract for turning any sequence of status replies into a collection of socket models.
 */
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
    public interface ISocketsMapper
    {
        ICollection<SocketsModelBase> Map(IEnumerable<ResponseValue> response);
    }
}
