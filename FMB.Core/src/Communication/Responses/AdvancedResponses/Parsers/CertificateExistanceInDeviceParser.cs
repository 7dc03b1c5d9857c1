using Configurator.Shared.Functional;
using FMB.Core.Helpers.Enums.FileManagement;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    /// <summary>
    /// Reads where the device keeps a certificate file. The payload starts with a return code: 0
    /// is followed by the file's path, 3 means the file is not on the device (an empty path).
    /// </summary>
    public sealed class CertificateExistanceInDeviceParser
    {
        private const byte FileNotFound = 3;
        private readonly AdvancedResponse _response;

        public CertificateExistanceInDeviceParser(AdvancedResponse response)
        {
            _response = response;
        }

        public Result<string> GetValue()
        {
            if (_response == null || !_response.IsValid || _response.Payload.Length == 0)
            {
                return Result.Fail<string>("Invalid certificate response");
            }

            switch (_response.Payload[0])
            {
                case FileNotFound:
                    return Result.Ok(string.Empty);
                case 0:
                    var path = BleDiscoverResponse.GetValues(_response)
                        .FirstOrDefault(x => Equals(x.Key, (ushort)FileManagementRequestParameter.RequestingPath))?.Value as string;
                    return path == null ? Result.Fail<string>("The certificate path is missing") : Result.Ok(path);
                default:
                    return Result.Fail<string>($"Unexpected return code: {_response.Payload[0]}");
            }
        }
    }
}
