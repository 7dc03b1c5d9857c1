using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// A run of NumberOfItems parameters starting at StartId, edited as one list.
/// </summary>
public class ListConfiguration
{
    [XmlAttribute]
    public int StartId { get; set; }

    [XmlAttribute]
    public int NumberOfItems { get; set; }

    /// <summary>
    /// Type name of the items, e.g. "String" or "Int32".
    /// </summary>
    [XmlAttribute]
    public string ListType { get; set; }

    [XmlAttribute]
    public string Default { get; set; }

    [XmlAttribute]
    public int TextMinLength { get; set; }

    [XmlAttribute]
    public int TextMaxLength { get; set; }

    [XmlAttribute]
    public string Mask { get; set; }

    [XmlAttribute]
    public string Validate { get; set; }

    [XmlAttribute]
    public bool IsReadOnly { get; set; }

    /// <summary>
    /// Path of an image resource in the Brand assembly.
    /// </summary>
    [XmlAttribute]
    public string Image { get; set; }
}
