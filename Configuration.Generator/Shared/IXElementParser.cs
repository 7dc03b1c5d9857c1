/*
 * Loads a stream as XML, returning the root element or a failure.
 */
using System.Xml.Linq;
using Configurator.Shared.Functional;

namespace Configuration.Generator.Shared;

public interface IXElementParser
{
    Result<XElement> Parse(Stream stream);
}
