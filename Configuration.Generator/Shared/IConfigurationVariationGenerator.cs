/*
 * Returns a separate copy of the configuration kept for an identity.
 */
using Configurator.Shared.Functional;

namespace Configuration.Generator.Shared;

public interface IConfigurationVariationGenerator
{
    Result<XmlModels.Configuration> Generate(Guid identity);
}
