using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// ItemsCount rows of digital output timing per zone; zone n adds n * Offset to every id.
/// </summary>
public class DoutConfiguration
{
    [XmlAttribute]
    public int Offset { get; set; }

    [XmlAttribute]
    public int ItemsCount { get; set; }

    [XmlAttribute]
    public string ItemsLabel { get; set; }

    public DoutParameter Enable { get; set; }

    public DoutParameter DoutOnDuration { get; set; }

    public DoutParameter DoutOffDuration { get; set; }

    public DoutParameter ActiveTime { get; set; }
}
