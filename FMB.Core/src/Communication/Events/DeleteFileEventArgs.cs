/*
 * Carries the path of the file being deleted; only the class can change it.
 */
namespace FMB.Core.Communication.Events;

public class DeleteFileEventArgs : EventArgs
{
    public DeleteFileEventArgs(string currentFilePath)
    {
        CurrentFilePath = currentFilePath;
    }

    public string CurrentFilePath { get; private set;}
}
