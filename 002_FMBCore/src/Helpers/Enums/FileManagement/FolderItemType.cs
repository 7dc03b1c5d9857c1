namespace FMB.Core.Helpers.Enums.FileManagement;

public enum FolderItemType : byte
{
    File,
    Folder
}
