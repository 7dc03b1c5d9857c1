namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    /// <summary>
    /// One piece of a downloaded file and where it starts in the file.
    /// </summary>
    public sealed class DownloadChunk
    {
        public DownloadChunk(uint offset, byte[] data)
        {
            Offset = offset;
            Data = data;
        }

        public uint Offset { get; }

        public byte[] Data { get; }
    }
}
