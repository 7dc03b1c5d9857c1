using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// One configuration description: the root element &lt;Configuration&gt; of a description file.
/// </summary>
[XmlRoot("Configuration")]
public class Configuration
{
    /// <summary>
    /// The software (configuration) version, e.g. "03.28.07".
    /// </summary>
    [XmlAttribute]
    public string Version { get; set; }

    /// <summary>
    /// The hardware version header, e.g. "FMB920".
    /// </summary>
    [XmlAttribute]
    public string HwVersion { get; set; }

    [XmlAttribute]
    public string FmType { get; set; }

    [XmlAttribute]
    public int SpecId { get; set; } = 1;

    /// <summary>
    /// The generated screens, in menu order.
    /// </summary>
    public List<MenuEntry> Menu { get; set; } = new();

    public List<IoConfiguration> IoConfigurations { get; set; } = new();

    public List<PropertyRule> PropertyRules { get; set; } = new();

    public List<DinSet> DinSets { get; set; } = new();
}
