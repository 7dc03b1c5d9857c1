/*
 * Contract for mapping status replies into I/O status groups, given I/O configurations, the mapped
 * internal statuses and the TST100 lock switch.
 */
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results;
using FMB.WpfCore.InternalStatuses;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
    public interface IIoStatusesMapper
    {
        MappedIoStatuses Map(List<ResponseValue> response, List<IoConfiguration> ioConfigurations, Dictionary<uint, InternalStatus> internalStatuses, bool tst100LockFunctionality);
    }
}
