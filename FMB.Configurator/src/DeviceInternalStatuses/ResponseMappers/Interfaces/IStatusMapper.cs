using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
    /// <summary>
    /// Maps the values of the status replies (keyed by status id, each a StatusData) to everything
    /// the status screens show.
    /// </summary>
    public interface IStatusMapper
    {
        MappedStatuses Map(List<ResponseValue> response, List<IoConfiguration> ioConfigurations, bool dynamicDoutsSupported, bool hardwareInfoContainsH3, bool tst100LockFunctionality);
    }
}
