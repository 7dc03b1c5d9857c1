/*
 * Checks a software version string; a failure drops that description from the catalogue.
 */
using Configurator.Shared.Functional;

namespace Configuration.Generator.Factories;

public interface ISoftwareFactory
{
    Result<string> Create(string softwareVersion);
}
