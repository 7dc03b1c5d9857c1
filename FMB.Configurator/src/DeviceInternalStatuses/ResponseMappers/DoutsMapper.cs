using FMB.Configurator.DeviceInternalStatuses.Douts;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using ResourcesLibrary;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
    /// <summary>
    /// Maps the digital output states of the I/O status reply (u8 each, 0 = off) to the outputs
    /// that the maintenance tab toggles. A Dout's Id is the output index sent with the toggle
    /// command.
    /// </summary>
    public class DoutsMapper : IDoutsMapper
    {
        /// <summary>
        /// Status id of each output, in output order: DOUT1 to DOUT4.
        /// </summary>
        private static readonly uint[] DoutIds = [179u, 180u, 50u, 51u];

        /// <summary>
        /// Without dynamic DOUTs a device has the fixed outputs DOUT1 and DOUT2 only.
        /// </summary>
        private const int FixedDoutCount = 2;

        public ICollection<Dout> Map(List<ResponseValue> response, bool dynamicDoutsSupported)
        {
            var values = StatusValues.Latest(response);
            var douts = new List<Dout>();
            var count = dynamicDoutsSupported ? DoutIds.Length : FixedDoutCount;

            for (var id = 0; id < count; id++)
            {
                // An output the reply leaves out is not there on this device.
                if (!values.TryGetValue(DoutIds[id], out var value))
                {
                    continue;
                }

                var on = value.ToString() != "0";
                douts.Add(new Dout
                {
                    Id = id,
                    State = on ? DoutState.ON : DoutState.OFF,
                    StateCaption = on ? StaticLoc.On : StaticLoc.Off,
                });
            }

            return douts;
        }
    }
}
