namespace Configuration.Generator.Shared.XmlModels.UiControls;

/// <summary>
/// A custom IO scenario: the scenario itself is the source choice; its parts are child elements.
/// Ignore and Logic are optional.
/// </summary>
public class CustomIoScenario : UiControl
{
    public UiControl Operand { get; set; }

    public UiControl LowLevel { get; set; }

    public UiControl HighLevel { get; set; }

    public UiControl ActivationDelay { get; set; }

    public UiControl Ignore { get; set; }

    public UiControl Logic { get; set; }
}
