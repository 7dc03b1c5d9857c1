using System.Xml.Linq;
using System.Xml.Serialization;
using Configurator.Shared.Functional;

namespace Configuration.Generator.Shared;

/// <summary>
/// Reads a description element into the configuration model with XmlSerializer.
/// </summary>
public class ConfigurationParser : IConfigurationParser
{
    private static readonly XmlSerializer Serializer = new(typeof(XmlModels.Configuration));

    public Result<XmlModels.Configuration> Parse(XElement description)
    {
        try
        {
            using var reader = description.CreateReader();
            return Result.Ok((XmlModels.Configuration)Serializer.Deserialize(reader));
        }
        catch (InvalidOperationException e)
        {
            // XmlSerializer puts the position in the outer message and the cause in the inner one.
            return Result.Fail<XmlModels.Configuration>($"{e.Message} {e.InnerException?.Message}");
        }
    }
}
