namespace Configuration.Generator.Shared.XmlModels.UiControls;

/// <summary>
/// A titled box of NestedControls; inside a TabGroup each group box is a tab.
/// </summary>
public class GroupBox : UiControl
{
}
