using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels.Presets;

/// <summary>
/// A saved set of table cell values: one preset file, root element &lt;Preset Id=""&gt;.
/// </summary>
public class Preset
{
    /// <summary>
    /// The PresetId of the table it belongs to.
    /// </summary>
    [XmlAttribute]
    public int Id { get; set; }

    /// <summary>
    /// Taken from the file name, not stored in the file.
    /// </summary>
    [XmlIgnore]
    public string Name { get; set; }

    [XmlElement("Cell")]
    public List<Cell> Cells { get; set; } = new();

    /// <summary>
    /// Other parameters to change, after asking, when the preset is loaded; may be absent.
    /// </summary>
    public PresetChanges Changes { get; set; }
}
