/*
 * Progress of a certificate upload as a chunk index out of a chunk total, fixed once built.
 */
namespace FMB.Core.Communication.Events.CertificateUpload;

public class CertificateUploadingChunkEventArgs : EventArgs
{
    public CertificateUploadingChunkEventArgs(int currentChunk, int totalChunks)
    {
        CurrentChunk = currentChunk;
        TotalChunks = totalChunks;
    }

    public int CurrentChunk { get; }

    public int TotalChunks { get; }
}
