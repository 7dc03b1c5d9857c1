/*
 * Builds a labelled numeric spinner for a double parameter from a UI model and reads its model
 * value back as a number. When the label is docked at the top the control sits below it; otherwise
 * the label is on the left and the control on the right.
 */
using System.Windows.Controls;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Factory;

namespace FMB.WpfCore.Controls;

public class DoubleUpDownControl : LabeledControlBase
{
    public override ControlType ControlType => ControlType.DoubleUpDown;

    public static DoubleUpDownControl Create(UiControl uiControl, string groupName)
    {
        return new DoubleUpDownControl
        {
            ValidationRule = uiControl.Validate,
            Disabled = uiControl.Disabled,
            ReadOnly = uiControl.ReadOnly,
            Property = PropertyVault.Default.GenerateProperty(uiControl, groupName),
            LabelControl = LabelControl.Create(uiControl),
            LabelDock = uiControl.LabelDockTop ? Dock.Top : Dock.Left,
            ControlDock = uiControl.LabelDockTop ? Dock.Bottom : Dock.Right
        };
    }

    /// <summary>
    /// Same as the other Create, but the property gets an explicit parameter id and default value
    /// instead of ones taken from the model alone.
    /// </summary>
    public static DoubleUpDownControl Create(int parameterId, UiControl uiControl, object defaultValue, string groupName)
    {
        return new DoubleUpDownControl
        {
            ValidationRule = uiControl.Validate,
            Disabled = uiControl.Disabled,
            ReadOnly = uiControl.ReadOnly,
            Property = PropertyVault.Default.GenerateProperty(parameterId, uiControl, defaultValue, groupName),
            LabelControl = LabelControl.Create(uiControl),
            LabelDock = uiControl.LabelDockTop ? Dock.Top : Dock.Left,
            ControlDock = uiControl.LabelDockTop ? Dock.Bottom : Dock.Right
        };
    }

    /// <summary>
    /// Parsing uses the current culture; text that will not parse gives 0.
    /// </summary>
    public double GetValue()
    {
        _ = double.TryParse(GetModelValue(), out var result);
        return result;
    }
}
