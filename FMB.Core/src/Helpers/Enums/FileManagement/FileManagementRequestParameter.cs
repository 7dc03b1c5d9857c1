namespace FMB.Core.Helpers.Enums.FileManagement;

/// <summary>
/// Ids of the parameters of a file management request, two bytes each.
/// </summary>
public enum FileManagementRequestParameter : short
{
    Download = 1,
    Upload = 2,
    RequestingPath = 3,
    FileSize = 4
}
