namespace FMB.Core.Helpers.Enums.FileManagement;

/// <summary>
/// First byte of a file management request: what to do with the file the parameters name.
/// </summary>
public enum FileManagementCommand : byte
{
    DownloadFile = 1,
    UploadFile = 2,
    RemoveFile = 3,
    FileInfo = 4
}
