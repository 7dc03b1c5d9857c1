using System.Xml.Linq;
using System.Xml.Serialization;

namespace Configuration.Generator.Shared;

/// <summary>
/// Writes the configuration model back into its description form with XmlSerializer.
/// </summary>
public class ConfigurationFormatter : IConfigurationFormatter
{
    private static readonly XmlSerializer Serializer = new(typeof(XmlModels.Configuration));

    public XElement Format(XmlModels.Configuration configuration)
    {
        var document = new XDocument();
        using (var writer = document.CreateWriter())
        {
            Serializer.Serialize(writer, configuration);
        }

        return document.Root;
    }
}
