namespace Configuration.Generator.Shared.Filters;

/// <summary>
/// Keeps the first entry of each identity, so a description found twice is listed once.
/// </summary>
public class ConfigurationFilter : IConfigurationFilter
{
    public IEnumerable<ExistingConfigurationVersion> Filter(IEnumerable<ExistingConfigurationVersion> versions) =>
        versions.DistinctBy(version => version.Identity);
}
