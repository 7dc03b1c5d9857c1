/*
 * One option of a collection control, read from XML attributes: the shown Text, the stored Value,
 * and the option's own visibility and enable rules. Visible defaults to true and VisibleFor
 * defaults to Both.
 */
using System.Xml.Serialization;
using Configuration.Generator.Shared.XmlModels.Enums;

namespace Configuration.Generator.Shared.XmlModels;

public class CollectionItem
{
    [XmlAttribute]
    public string Text { get; set; }

    [XmlAttribute]
    public int Value { get; set; }

    /// <summary>
    /// Hidden options are not offered.
    /// </summary>
    [XmlAttribute]
    public bool Visible { get; set; } = true;

    [XmlAttribute]
    public VisibleFor VisibleFor { get; set; } = VisibleFor.Both;

    [XmlAttribute]
    public int VisibilityDependOnId { get; set; }

    [XmlAttribute]
    public string VisibilityDependOnValues { get; set; }

    [XmlAttribute]
    public string EnableDependOn { get; set; }

    [XmlAttribute]
    public bool ClearOnDisable { get; set; }
}
