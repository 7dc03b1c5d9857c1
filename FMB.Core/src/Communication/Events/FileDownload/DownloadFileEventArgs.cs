/*
 * Progress of a multi-file download as the current file out of the total file count.
 */
namespace FMB.Core.Communication.Events.FileDownload;

public class DownloadFileEventArgs : EventArgs
{
    public DownloadFileEventArgs(int currentFile, int totalFiles)
    {
        CurrentFile = currentFile;
        TotalFiles = totalFiles;
    }

    public int CurrentFile { get; private set; }

    public int TotalFiles { get; private set; }
}
