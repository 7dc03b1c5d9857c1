/*
 * Progress across certificate files as a file index out of a file total, fixed at construction.
 */
namespace FMB.Core.Communication.Events.CertificateUpload;

public class CertificateUploadingFileEventArgs : EventArgs
{
    public CertificateUploadingFileEventArgs(int currentFile, int totalFiles)
    {
        TotalFiles = totalFiles;
        CurrentFile = currentFile;
    }

    public int CurrentFile { get; }

    public int TotalFiles { get; }
}
