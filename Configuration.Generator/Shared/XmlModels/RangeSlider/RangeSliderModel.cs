using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels.RangeSlider;

/// <summary>
/// A slider of one to five thumbs, each editing one parameter.
/// </summary>
public class RangeSliderModel : UiControl
{
    [XmlAttribute]
    public int MinValue { get; set; }

    [XmlAttribute]
    public int MaxValue { get; set; }

    [XmlAttribute]
    public bool Invert { get; set; }

    /// <summary>
    /// Resource key of the units text; the key itself is shown when there is no such resource.
    /// </summary>
    [XmlAttribute]
    public string UnitsId { get; set; }

    /// <summary>
    /// Localisation id of the range past the last thumb.
    /// </summary>
    [XmlAttribute]
    public string LostLocalizationId { get; set; }

    [XmlElement("Thumb")]
    public List<RangeSliderThumb> Thumbs { get; set; } = new();
}
