/*
 * Checks a parsed configuration and returns a failed Result with the reason.
 */
using Configurator.Shared.Functional;

namespace Configuration.Generator.Validation;

public interface IConfigurationValidation
{
    Result Validate(Shared.XmlModels.Configuration configuration);
}
