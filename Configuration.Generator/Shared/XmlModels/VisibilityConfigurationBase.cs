using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// The visibility rules as XML attributes, shared by controls, menu entries and IO items.
/// </summary>
public abstract class VisibilityConfigurationBase : IVisibilityConfiguration
{
    [XmlAttribute]
    public string EnableDependOn { get; set; }

    [XmlAttribute]
    public string VisibilityDependOn { get; set; }

    [XmlAttribute]
    public int VisibilityDependOnId { get; set; }

    [XmlAttribute]
    public string VisibilityDependOnValues { get; set; }

    [XmlAttribute]
    public string InvisibilityDependOnValues { get; set; }

    [XmlAttribute]
    public string EnableOnValues { get; set; }

    [XmlAttribute]
    public string DisableOnValues { get; set; }
}
