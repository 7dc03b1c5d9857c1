using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// A rule on parameter ForParameterId: WhenMoreThan / WhenLessThan name parameters that bound it
/// (0: none); WhenSum (a sum limit) or WhenValue apply to each of the Dependencies.
/// </summary>
public class PropertyRule
{
    [XmlAttribute]
    public int ForParameterId { get; set; }

    [XmlAttribute]
    public int WhenMoreThan { get; set; }

    [XmlAttribute]
    public int WhenLessThan { get; set; }

    [XmlAttribute]
    public string WhenSum { get; set; }

    [XmlAttribute]
    public string WhenValue { get; set; }

    [XmlAttribute]
    public string Message { get; set; }

    public List<RuleDependence> Dependencies { get; set; } = new();
}
