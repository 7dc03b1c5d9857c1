using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// One IO element of an IO table.
/// </summary>
public class IoItem : VisibilityConfigurationBase
{
    [XmlAttribute]
    public int IoId { get; set; }

    [XmlAttribute]
    public string Name { get; set; }

    /// <summary>
    /// Name of the custom IO table that shows this item.
    /// </summary>
    [XmlAttribute]
    public string CustomIoItemName { get; set; }
}
