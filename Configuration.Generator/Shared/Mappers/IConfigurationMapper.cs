/*
 * Builds the catalogue entry, identity included, for one compiled configuration of a family.
 */
using Configurator.Shared.Functional;

namespace Configuration.Generator.Shared.Mappers;

public interface IConfigurationMapper
{
    Result<ExistingConfigurationVersion> Map(string familyName, XmlModels.Configuration configuration);
}
