using System.Xml.Serialization;

namespace Configuration.Generator;

/// <summary>
/// One device family of the brand: an element &lt;Family Name="" ConfigurationsPath="" PresetsPath=""/&gt;
/// of the brand's Families.xml.
/// </summary>
[XmlType("Family")]
public class FamilySettings
{
    [XmlAttribute]
    public string Name { get; set; }

    /// <summary>
    /// Location of the family's configuration descriptions.
    /// </summary>
    [XmlAttribute]
    public string ConfigurationsPath { get; set; }

    /// <summary>
    /// Location of the family's table presets.
    /// </summary>
    [XmlAttribute]
    public string PresetsPath { get; set; }
}
