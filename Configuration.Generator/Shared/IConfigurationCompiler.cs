/*
 * Parses and validates one description element into a configuration model.
 */
using System.Xml.Linq;
using Configurator.Shared.Functional;

namespace Configuration.Generator.Shared;

public interface IConfigurationCompiler
{
    Result<XmlModels.Configuration> Compile(XElement description);
}
