/*
 * One entry of a folder listing: its name, its item type and its size, set once in the
 * constructor.
 */
using FMB.Core.Helpers.Enums.FileManagement;

namespace FMB.Core.Communication.Models.FileManagement;

public class FolderItem
{
    public FolderItem(string itemName, FolderItemType type, int size)
    {
        Size = size;
        Type = type;
        ItemName = itemName;
    }

    public string ItemName { get; private set; }

    public FolderItemType Type { get; private set; }

    public int Size { get; private set; }
}
