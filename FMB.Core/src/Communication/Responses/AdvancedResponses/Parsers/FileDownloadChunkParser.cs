/*
 * Splits a download-chunk response into a 4-byte file offset at the start and a copy of every
 * remaining payload byte as the chunk data, and returns both as a DownloadChunk.
 */
using Configurator.Shared.Functional;
using System;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    public sealed class FileDownloadChunkParser
    {
        private readonly AdvancedResponse _response;

        public FileDownloadChunkParser(AdvancedResponse response)
        {
            _response = response;
        }

        public Result<DownloadChunk> GetValue()
        {
            if (_response == null || !_response.IsValid)
                return Result.Fail<DownloadChunk>("Invalid response");

            var int32Converter = ByteToValueConverterFactory.Default.Get<uint>();

            // part 1 - offset
            var offsetBytes = new byte[4];
            Buffer.BlockCopy(_response.Payload, 0, offsetBytes, 0, 4);
            var offset = (uint)int32Converter.Convert(offsetBytes);

            // part 2 - data
            var dataBytes = new byte[_response.PayloadLength - 4];
            // A PayloadLength of 516 gives offset bytes 0-3 and 512 data bytes copied from index
            // 4. A length of exactly 4 gives an empty data array.
            Buffer.BlockCopy(_response.Payload, 4, dataBytes, 0, dataBytes.Length);

            return Result.Ok(new DownloadChunk(offset, dataBytes));
        }
    }
}
