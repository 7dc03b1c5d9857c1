/*
 * A control holding custom IO scenarios, each read from a CustomIoScenario child element.
 */
using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels.UiControls;

public class CustomIoScenarioCollection : UiControl
{
    [XmlElement("CustomIoScenario")]
    public List<CustomIoScenario> CustomIoScenarios { get; set; } = new();
}
