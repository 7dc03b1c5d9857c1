using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// A button that sends one advanced command; ids are hex text, Payload hex or ASCII.
/// </summary>
public class ButtonModel : UiControl
{
    [XmlAttribute]
    public string RequestId { get; set; }

    [XmlAttribute]
    public string ResponseAckId { get; set; }

    [XmlAttribute]
    public string ResponseNackId { get; set; }

    [XmlAttribute]
    public string Payload { get; set; }

    [XmlAttribute]
    public int Timeout { get; set; }
}
