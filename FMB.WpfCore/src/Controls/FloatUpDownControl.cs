/*
 * A labeled numeric input whose value is read back as a float. Both Create overloads copy the
 * validation rule, the disabled and read-only flags from the XML model, and get the bound property
 * from the default PropertyVault; the second overload also passes an explicit parameter id and
 * default value. LabelDockTop puts the label above the input, otherwise the label goes left and
 * the input right.
 */
using System.Windows.Controls;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Factory;

namespace FMB.WpfCore.Controls;

public class FloatUpDownControl : LabeledControlBase
{
    public override ControlType ControlType => ControlType.IntegerUpDown;

    public static FloatUpDownControl Create(UiControl uiControl, string? groupName = null) => new ()
    {
        ValidationRule = uiControl.Validate,
        Disabled = uiControl.Disabled,
        ReadOnly = uiControl.ReadOnly,
        Property = PropertyVault.Default.GenerateProperty(uiControl, groupName),
        LabelControl = LabelControl.Create(uiControl),
        LabelDock = uiControl.LabelDockTop ? Dock.Top : Dock.Left,
        ControlDock = uiControl.LabelDockTop ? Dock.Bottom : Dock.Right
    };

    public static FloatUpDownControl Create(int parameterId, UiControl uiControl, object? defaultValue, string? groupName = null) => new ()
    {
        ValidationRule = uiControl.Validate,
        Disabled = uiControl.Disabled,
        ReadOnly = uiControl.ReadOnly,
        Property = PropertyVault.Default.GenerateProperty(parameterId, uiControl, defaultValue, groupName),
        LabelControl = LabelControl.Create(uiControl),
        LabelDock = uiControl.LabelDockTop ? Dock.Top : Dock.Left,
        ControlDock = uiControl.LabelDockTop ? Dock.Bottom : Dock.Right
    };

    public float GetValue()
    {
        // The TryParse result is ignored, so text that can't be parsed gives 0f; parsing uses the
        // current culture.
        float.TryParse(GetModelValue(), out float convertedResult);
        return convertedResult;
    }
}
