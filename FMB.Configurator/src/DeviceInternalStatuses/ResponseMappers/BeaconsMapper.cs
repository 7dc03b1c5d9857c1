using FMB.Configurator.DeviceInternalStatuses.Beacons;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
    /// <summary>
    /// Maps the beacon list status of the I/O status reply; no list gives an empty model.
    /// </summary>
    public class BeaconsMapper : IBeaconsMapper
    {
        /// <summary>
        /// Status id of the beacon list, sent as variable-length bytes (see BeaconParser).
        /// </summary>
        private const uint BeaconListId = 385u;

        private readonly IBeaconParser _beaconParser;

        public BeaconsMapper(IBeaconParser beaconParser)
        {
            _beaconParser = beaconParser;
        }

        public BeaconsModel Map(List<ResponseValue> response)
        {
            var model = new BeaconsModel();
            if (StatusValues.Latest(response).TryGetValue(BeaconListId, out var value) && value is byte[] data)
            {
                model.Beacons = _beaconParser.Parse(data);
            }

            return model;
        }
    }
}
