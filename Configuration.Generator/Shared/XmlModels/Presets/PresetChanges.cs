using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels.Presets;

public class PresetChanges
{
    /// <summary>
    /// The question asked before the parameters are changed.
    /// </summary>
    [XmlAttribute]
    public string Message { get; set; }

    [XmlElement("Parameter")]
    public List<PresetParameterToChange> Parameters { get; set; } = new();
}
