/*
 * A folder listing: the root directory and its items, kept as the list that was passed in.
 */
namespace FMB.Core.Communication.Models.FileManagement;

public class FolderStructure
{
    public FolderStructure(string rootDirectory, List<FolderItem> items)
    {
        Items = items;
        RootDirectory = rootDirectory;
    }

    public string RootDirectory { get; private set; }

    public List<FolderItem> Items { get; private set; }
}
