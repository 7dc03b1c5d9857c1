/*
 * Progress of a capture as the current chunk out of the total chunk count.
 */
namespace FMB.Core.Communication.Events.FileDownload;

public class CaptureChunkEventArgs : EventArgs
{
    public CaptureChunkEventArgs(int currentChunk, int totalChunks)
    {
        CurrentChunk = currentChunk;
        TotalChunks = totalChunks;
    }

    public int CurrentChunk { get; private set; }

    public int TotalChunks { get; private set; }
}
