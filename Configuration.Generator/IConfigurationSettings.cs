namespace Configuration.Generator;

/// <summary>
/// Where the brand's configuration descriptions are. A location and a file name are whatever the
/// brand source uses: folder and file paths, or resource name prefixes and resource names.
/// </summary>
public interface IConfigurationSettings
{
    IEnumerable<FamilySettings> FamiliesSettings { get; }

    /// <summary>
    /// The files in a family location; none when the location does not exist.
    /// </summary>
    IEnumerable<string> GetFiles(string location);

    Stream OpenFile(string file);
}
