using SerialPortWrapper;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    /// <summary>
    /// Reads the services of a low-energy device, coded like the discovery frames.
    /// </summary>
    public sealed class BleServicesParser
    {
        private readonly AdvancedResponse _response;

        public BleServicesParser(AdvancedResponse response)
        {
            _response = response;
        }

        public IEnumerable<ResponseValue> GetValue() => BleDiscoverResponse.GetValues(_response);
    }
}
