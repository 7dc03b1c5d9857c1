using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// The options of a choice control, as &lt;CollectionItem&gt; children.
/// </summary>
public class CollectionConfiguration
{
    /// <summary>
    /// Collection name; option texts are localised with the key "Name[Text]".
    /// </summary>
    [XmlAttribute]
    public string Name { get; set; }

    /// <summary>
    /// When set, a state switch is generated as a masked state switch.
    /// </summary>
    [XmlAttribute]
    public string Mask { get; set; }

    [XmlElement("CollectionItem")]
    public List<CollectionItem> CollectionItems { get; set; } = new();
}
