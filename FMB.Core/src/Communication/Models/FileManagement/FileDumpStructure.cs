/*
 * A root directory plus a list of file names that starts empty and can be replaced.
 */
namespace FMB.Core.Communication.Models.FileManagement;

public class FileDumpStructure
{
    public FileDumpStructure(string rootDirectory)
    {
        RootDirectory = rootDirectory;
        FileNames = new List<string>();
    }

    public string RootDirectory { get; private set; }

    public List<string> FileNames { get; set; }
}
