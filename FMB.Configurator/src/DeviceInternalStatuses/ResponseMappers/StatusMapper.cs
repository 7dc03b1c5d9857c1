/*
 * Combines the area mappers into one result for a device response. The constructor gets each
 * mapper through ResourceLocator.GetInstance. Map runs the general, sockets, beacons and
 * digital-output mappers over the same response list, then runs the I/O mapper, which also takes
 * the general status dictionary, so that dictionary has to be built first. The flags are passed on
 * unchanged: the H3 flag to the general mapper, the dynamic-outputs flag to the outputs mapper and
 * the lock flag to the I/O mapper.
 */
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results;
using FMB.Core;
using SerialPortWrapper;
using System.Collections.Generic;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
    public class StatusMapper : IStatusMapper
    {
        private readonly IBeaconsMapper _beaconsMapper;
        private readonly IDoutsMapper _doutsMapper;
        private readonly IInternalStatusesMapper _internalStatusMapper;
        private readonly IIoStatusesMapper _ioStatusMapper;
        private readonly ISocketsMapper _socketsMapper;

        public StatusMapper()
        {
            _internalStatusMapper = ResourceLocator.GetInstance<IInternalStatusesMapper>();
            _doutsMapper = ResourceLocator.GetInstance<IDoutsMapper>();
            _socketsMapper = ResourceLocator.GetInstance<ISocketsMapper>();
            _beaconsMapper = ResourceLocator.GetInstance<IBeaconsMapper>();
            _ioStatusMapper = ResourceLocator.GetInstance<IIoStatusesMapper>();
        }

        public MappedStatuses Map(List<ResponseValue> response, List<IoConfiguration> ioConfigurations, bool dynamicDoutsSupported, bool hardwareInfoContainsH3, bool tst100LockFunctionality)
        {
            var result = new MappedStatuses();

            // The dictionary is kept in a local so the same instance goes into the result and into
            // the I/O mapping below.
            var internalStatuses = _internalStatusMapper.Map(response, hardwareInfoContainsH3);
            result.InternalStatuses = internalStatuses;
            result.SocketsStatuses = _socketsMapper.Map(response);
            result.BeaconsStatuses = _beaconsMapper.Map(response);
            result.DoutsStatuses = _doutsMapper.Map(response, dynamicDoutsSupported);
            result.IoStatuses = _ioStatusMapper.Map(response, ioConfigurations, internalStatuses, tst100LockFunctionality);

            return result;
        }
    }
}
