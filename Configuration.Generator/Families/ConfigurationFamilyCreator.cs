/*
 * Builds the family list from the settings and keeps, for each family location, only the files
 * with the description extension, sorted. The whole list is built inside Create, so the settings
 * are read once per call.
 */
using Configuration.Generator.Factories;

namespace Configuration.Generator.Families;

/// <summary>
/// Turns the brand's family settings into families, each with its description files in name order.
/// </summary>
public class ConfigurationFamilyCreator : IConfigurationFamilyCreator
{
    private readonly IConfigurationSettings _settings;
    private readonly IBaseExtensionFactory _extensionFactory;

    public ConfigurationFamilyCreator(IConfigurationSettings settings, IBaseExtensionFactory extensionFactory)
    {
        _settings = settings;
        _extensionFactory = extensionFactory;
    }

    public IEnumerable<ConfigurationFamily> Create()
    {
        var extension = _extensionFactory.Create();
        // The extension matches in any case, e.g. "A.XML"; ordinal order sorts by character code,
        // so "B.xml" comes before "a.xml" under every culture.
        return _settings.FamiliesSettings
            .Select(family => new ConfigurationFamily(family.Name, _settings.GetFiles(family.ConfigurationsPath)
                .Where(file => file.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                .Order(StringComparer.Ordinal)
                .ToList()))
            .ToList();
    }
}
