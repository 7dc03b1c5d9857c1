using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// When parameter ParameterId takes one of Value ("1,5-9" style) the user is asked Message; the
/// answer runs YesActions or NoActions. Without YesActions the message is only shown.
/// </summary>
public class RuleDependence
{
    [XmlAttribute]
    public int ParameterId { get; set; }

    [XmlAttribute]
    public string Value { get; set; }

    /// <summary>
    /// Localisation key of the question.
    /// </summary>
    [XmlAttribute]
    public string Message { get; set; }

    public List<RuleAction> YesActions { get; set; }

    public List<RuleAction> NoActions { get; set; } = new();
}
