/*
 * Deserializes a description element into a configuration model, or returns a failure.
 */
using System.Xml.Linq;
using Configurator.Shared.Functional;

namespace Configuration.Generator.Shared;

public interface IConfigurationParser
{
    Result<XmlModels.Configuration> Parse(XElement description);
}
