using Configurator.Shared.Functional;
using FMB.Core.Communication.Models.FileManagement;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    /// <summary>
    /// Reads the listing of the device's dump files. Each frame starts with a return code (0 = OK)
    /// followed by typed values: id 1 is the dump folder, every id 2 a file in it.
    /// </summary>
    public sealed class CaptureDumpParser
    {
        private readonly List<AdvancedResponse> _responses;

        public CaptureDumpParser(List<AdvancedResponse> responses)
        {
            _responses = responses;
        }

        public Result<FileDumpStructure> GetValue()
        {
            var values = new List<SerialPortWrapper.ResponseValue>();
            foreach (var response in _responses)
            {
                if (!response.IsValid || response.Payload.Length == 0 || response.Payload[0] != 0)
                {
                    return Result.Fail<FileDumpStructure>("Invalid dump structure response");
                }

                values.AddRange(BleDiscoverResponse.GetValues(response));
            }

            var rootDirectory = values.FirstOrDefault(x => Equals(x.Key, (ushort)1))?.Value as string;
            if (rootDirectory == null)
            {
                return Result.Fail<FileDumpStructure>("The dump folder is missing");
            }

            var structure = new FileDumpStructure(rootDirectory);
            structure.FileNames.AddRange(values.Where(x => Equals(x.Key, (ushort)2)).Select(x => (string)x.Value));
            return Result.Ok(structure);
        }
    }
}
