/*
 * Converts a batch of accelerometer responses into one flat list of samples, ordered by response
 * and then by offset. If any response is invalid, or its payload is not a whole number of six-byte
 * samples, the whole batch fails and samples already parsed are discarded. An empty response list
 * yields an empty, successful list.
 */
using Configurator.Shared.Functional;
using SerialPortWrapper;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    /// <summary>
    /// Reads the uploaded accelerometer frames: each payload is a run of samples of three
    /// big-endian 16-bit values (x, y, z).
    /// </summary>
    public sealed class AccResultParser
    {
        private const int SampleSize = 6;
        private readonly List<AdvancedResponse> _responses;

        public AccResultParser(List<AdvancedResponse> responses)
        {
            _responses = responses;
        }

        public Result<List<AccResult>> GetValue()
        {
            var results = new List<AccResult>();
            foreach (var response in _responses)
            {
                // For example, a 12-byte payload gives two samples, while a 13-byte payload fails
                // here before any of its bytes are read.
                if (!response.IsValid || response.Payload.Length % SampleSize != 0)
                {
                    return Result.Fail<List<AccResult>>("Invalid accelerometer data");
                }

                for (var offset = 0; offset < response.Payload.Length; offset += SampleSize)
                {
                    // Within each sample, the three axes sit at offsets 0, 2 and 4.
                    results.Add(new AccResult(
                        EndianBitConverter.ToInt16(response.Payload, offset),
                        EndianBitConverter.ToInt16(response.Payload, offset + 2),
                        EndianBitConverter.ToInt16(response.Payload, offset + 4)));
                }
            }

            return Result.Ok(results);
        }
    }
}
