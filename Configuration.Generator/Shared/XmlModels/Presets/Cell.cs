using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels.Presets;

/// <summary>
/// The value of one table cell; Row and Column count from 0.
/// </summary>
public class Cell
{
    [XmlAttribute]
    public int Row { get; set; }

    [XmlAttribute]
    public int Column { get; set; }

    [XmlAttribute]
    public string Value { get; set; }
}
