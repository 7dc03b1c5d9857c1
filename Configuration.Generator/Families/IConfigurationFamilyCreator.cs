/*
 * Yields the brand families with their description files, which ConfigurationProviderFactory reads
 * in turn.
 */
namespace Configuration.Generator.Families;

public interface IConfigurationFamilyCreator
{
    IEnumerable<ConfigurationFamily> Create();
}
