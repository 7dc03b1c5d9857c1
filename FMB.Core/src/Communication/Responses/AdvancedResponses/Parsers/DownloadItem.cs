using Configurator.Shared.Functional;
using SerialPortWrapper;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    /// <summary>
    /// A file the device is sending: how many chunks to expect, the chunk size and the CRC of the
    /// whole file; the chunks are collected as they arrive. The size of the last chunk is not
    /// kept, since every chunk carries its own data.
    /// </summary>
    public sealed class DownloadItem
    {
        private readonly ushort _chunkSize;
        private readonly byte[] _crc;
        private readonly Dictionary<uint, byte[]> _chunks = new();

        public DownloadItem(uint frames, ushort chunkSize, uint restLength, byte[] crc)
        {
            ExpectedChunkCount = frames;
            _chunkSize = chunkSize;
            _crc = crc;
        }

        public uint ExpectedChunkCount { get; }

        /// <summary>
        /// Indexes of the chunks that have not arrived yet.
        /// </summary>
        public IEnumerable<int> MissingChunks => Enumerable.Range(0, (int)ExpectedChunkCount)
            .Where(index => !_chunks.ContainsKey((uint)index * _chunkSize));

        public void AddChunk(DownloadChunk chunk) => _chunks[chunk.Offset] = chunk.Data;

        /// <summary>
        /// The whole file, once every chunk is here and the file matches its CRC.
        /// </summary>
        public Result<byte[]> GetFile()
        {
            if (MissingChunks.Any())
            {
                return Result.Fail<byte[]>("The download is missing chunks");
            }

            var file = _chunks.OrderBy(x => x.Key).SelectMany(x => x.Value).ToArray();
            return Crc16.ComputeChecksum(file) == EndianBitConverter.ToUInt16(_crc, 0)
                ? Result.Ok(file)
                : Result.Fail<byte[]>("The downloaded file does not match its CRC");
        }
    }
}
