namespace Configuration.Generator.Shared;

/// <summary>
/// Keeps the compiled configuration of each catalogue entry; the variations handed out are
/// generated from these. Registered as a singleton, so every user sees the same store. The first
/// configuration kept for an identity stays.
/// </summary>
public class ConfigurationVariationInheritor : IConfigurationVariationInheritor
{
    private readonly Dictionary<Guid, XmlModels.Configuration> _configurations = new();

    public void Keep(Guid identity, XmlModels.Configuration configuration)
    {
        lock (_configurations)
        {
            _configurations.TryAdd(identity, configuration);
        }
    }

    public XmlModels.Configuration? Inherit(Guid identity)
    {
        lock (_configurations)
        {
            return _configurations.GetValueOrDefault(identity);
        }
    }
}
