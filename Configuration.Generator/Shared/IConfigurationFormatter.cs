/*
 * Serializes a configuration model back into a description element.
 */
using System.Xml.Linq;

namespace Configuration.Generator.Shared;

public interface IConfigurationFormatter
{
    XElement Format(XmlModels.Configuration configuration);
}
