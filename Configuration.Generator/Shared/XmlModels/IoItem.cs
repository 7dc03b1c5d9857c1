using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// One IO element of an IO table. Its settings are child elements, each a control description
/// with its own parameter id; a missing one leaves that column of the row empty.
/// </summary>
public class IoItem : VisibilityConfigurationBase
{
    [XmlAttribute]
    public int IoId { get; set; }

    [XmlAttribute]
    public string Name { get; set; }

    /// <summary>
    /// Localisation key of the element's units; empty when it has none.
    /// </summary>
    [XmlAttribute]
    public string Units { get; set; }

    /// <summary>
    /// Name of the custom IO table that shows this item.
    /// </summary>
    [XmlAttribute]
    public string CustomIoItemName { get; set; }

    public UiControl Priority { get; set; }

    public UiControl LowLevel { get; set; }

    public UiControl HighLevel { get; set; }

    public UiControl EventOnly { get; set; }

    public UiControl Operand { get; set; }

    public UiControl AveragingConstant { get; set; }

    /// <summary>
    /// The number an event SMS is sent to.
    /// </summary>
    public UiControl Phone { get; set; }

    /// <summary>
    /// The text of the event SMS.
    /// </summary>
    public UiControl Text { get; set; }
}
