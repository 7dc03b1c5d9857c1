/*
 * Loads a whole XML stream into an element. Only an XmlException becomes a failure carrying its
 * message; any other exception passes to the caller.
 */
using System.Xml;
using System.Xml.Linq;
using Configurator.Shared.Functional;

namespace Configuration.Generator.Shared;

public class XElementParser : IXElementParser
{
    public Result<XElement> Parse(Stream stream)
    {
        try
        {
            return Result.Ok(XElement.Load(stream));
        }
        catch (XmlException e)
        {
            return Result.Fail<XElement>(e.Message);
        }
    }
}
