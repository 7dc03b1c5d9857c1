/*
 * One slider thumb: the parameter it edits and the localisation id of its caption.
 */
using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels.RangeSlider;

public class RangeSliderThumb
{
    [XmlAttribute]
    public int ParameterId { get; set; }

    [XmlAttribute]
    public string LocalizationId { get; set; }
}
