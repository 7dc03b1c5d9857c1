using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// Parameters ButtonValues ("id,id") that must not share values: ParameterValues holds one
/// comma list per id, separated by ';'.
/// </summary>
public class DinSet
{
    [XmlAttribute]
    public string ButtonValues { get; set; }

    [XmlAttribute]
    public string ParameterValues { get; set; }

    [XmlAttribute]
    public string Message { get; set; }

    public List<RuleAction> YesActions { get; set; }
}
