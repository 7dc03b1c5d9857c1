using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// A control repeated per row: row i edits parameter StartId + i * Offset.
/// </summary>
public class DoutParameter : UiControl
{
    [XmlAttribute]
    public int StartId { get; set; }

    [XmlAttribute]
    public int Offset { get; set; }
}
