/*
 * One parameter a preset changes: parameter Id and the value ToValue it gets.
 */
using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels.Presets;

public class PresetParameterToChange
{
    [XmlAttribute]
    public int Id { get; set; }

    [XmlAttribute]
    public string ToValue { get; set; }
}
