using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// Reset and Property act on the rule's own parameter; ExternalUpdate and ExternalReset on
/// ParameterId.
/// </summary>
public class RuleAction
{
    [XmlAttribute]
    public ActionType Type { get; set; }

    [XmlAttribute]
    public int ParameterId { get; set; }

    [XmlAttribute]
    public string Value { get; set; }
}
