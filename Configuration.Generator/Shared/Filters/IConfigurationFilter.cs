/*
 * Removes duplicate catalogue entries before the list reaches ConfigurationProvider.
 */
namespace Configuration.Generator.Shared.Filters;

public interface IConfigurationFilter
{
    IEnumerable<ExistingConfigurationVersion> Filter(IEnumerable<ExistingConfigurationVersion> versions);
}
