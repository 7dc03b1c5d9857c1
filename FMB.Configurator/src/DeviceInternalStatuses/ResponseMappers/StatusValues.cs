using FMB.Core.Communication.Responses.AdvancedResponses;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
    /// <summary>
    /// Reads status replies: each value is keyed by its uint status id and holds a StatusData.
    /// </summary>
    internal static class StatusValues
    {
        /// <summary>
        /// The converted value of every status id in the response; when an id comes twice the last
        /// value wins. Values that are not StatusData, and null values, are left out.
        /// </summary>
        public static Dictionary<uint, object> Latest(IEnumerable<ResponseValue> response)
        {
            var values = new Dictionary<uint, object>();
            foreach (var responseValue in response)
            {
                if (responseValue.Key is uint id && responseValue.Value is StatusData { ConvertedValue: not null } data)
                {
                    values[id] = data.ConvertedValue;
                }
            }

            return values;
        }
    }
}
