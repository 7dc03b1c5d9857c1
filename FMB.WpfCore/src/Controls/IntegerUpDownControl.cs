/*
 * A labeled numeric input whose value is read back as an int. Both Create overloads copy the
 * validation rule, the disabled and read-only flags, and get the bound property from the default
 * PropertyVault; the second overload adds a parameter id and default value, and also passes
 * groupName to the label. LabelDockTop stacks the label above, otherwise the label is on the left.
 */
using System.Windows.Controls;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Factory;

namespace FMB.WpfCore.Controls;

public class IntegerUpDownControl : LabeledControlBase
{
    public override ControlType ControlType => ControlType.IntegerUpDown;

    public static IntegerUpDownControl Create(UiControl uiControl, string? groupName = null) => new ()
    {
        ValidationRule = uiControl.Validate,
        Disabled = uiControl.Disabled,
        ReadOnly = uiControl.ReadOnly,
        Property = PropertyVault.Default.GenerateProperty(uiControl, groupName),
        LabelControl = LabelControl.Create(uiControl),
        LabelDock = uiControl.LabelDockTop ? Dock.Top : Dock.Left,
        ControlDock = uiControl.LabelDockTop ? Dock.Bottom : Dock.Right
    };

    public static IntegerUpDownControl Create(int parameterId, UiControl uiControl, object? defaultValue, string? groupName = null) => new ()
    {
        ValidationRule = uiControl.Validate,
        Disabled = uiControl.Disabled,
        ReadOnly = uiControl.ReadOnly,
        Property = PropertyVault.Default.GenerateProperty(parameterId, uiControl, defaultValue, groupName),
        LabelControl = LabelControl.Create(uiControl, groupName),
        LabelDock = uiControl.LabelDockTop ? Dock.Top : Dock.Left,
        ControlDock = uiControl.LabelDockTop ? Dock.Bottom : Dock.Right
    };

    public int GetValue()
    {
        // The TryParse result is ignored, so "1.5" or an out-of-range value such as "3000000000"
        // gives 0.
        int.TryParse(GetModelValue(), out int convertedResult);
        return convertedResult;
    }
}
