namespace FMB.Core.Helpers.Enums.FileManagement;

/// <summary>
/// Kind of an entry in a folder listing of the device. No listing is read by this program, so it
/// names no kind.
/// </summary>
public enum FolderItemType : byte
{
}
