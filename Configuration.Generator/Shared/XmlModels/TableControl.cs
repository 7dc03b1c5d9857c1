using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// A table of controls, one &lt;Column&gt; per column; all columns have the same number of
/// controls of one kind. PresetId (0: none) selects the presets offered for it.
/// </summary>
public class TableControl : UiControl
{
    [XmlAttribute]
    public int PresetId { get; set; }

    [XmlElement("Column")]
    public List<TableControlColumn> Columns { get; set; } = new();
}
