/*
 * A text input view model bound to a vault property, with a set of restricted characters that is
 * ";:" unless the configuration provides another set.
 */
using System.Windows.Controls;
using Configuration.Generator.Conventions;
using Configuration.Generator.Enums;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Factory;

namespace FMB.WpfCore.Controls;

public class TextBoxControl : LabeledControlBase
{
    private TextWrapping _wrap;
    private string _restrictedChars = ";:";

    public TextBoxControl(string restrictedChars)
    {
        // The factories' object initializers overwrite Wrap, because they run after this
        // constructor.
        Wrap = TextWrapping.NoWrap;
        // A null or empty argument keeps the default ";:" rather than clearing the set.
        if (!string.IsNullOrEmpty(restrictedChars))
        {
            RestrictedChars = restrictedChars;
        }
    }

    public override ControlType ControlType => ControlType.TextBox;

    public TextWrapping Wrap
    {
        get => _wrap;
        set => SetProperty(ref _wrap, value);
    }

    public string RestrictedChars
    {
        get => _restrictedChars;
        set => SetProperty(ref _restrictedChars, value);
    }

    public static TextBoxControl Create(UiControl uiControl)
    {
        // When LabelDockTop is set, the label docks on top and the input below it; otherwise the
        // label docks left and the input right.
        return new TextBoxControl(uiControl.RestrictedChars)
        {
            Wrap = uiControl.TextWrap,
            ValidationRule = uiControl.Validate,
            Disabled = uiControl.Disabled,
            ReadOnly = uiControl.ReadOnly,
            Property = PropertyVault.Default.GenerateProperty(uiControl),
            LabelControl = LabelControl.Create(uiControl),
            LabelDock = uiControl.LabelDockTop ? Dock.Top : Dock.Left,
            ControlDock = uiControl.LabelDockTop ? Dock.Bottom : Dock.Right
        };
    }

    /// <summary>
    /// Binds to a property generated for the given parameter ID and default value, and leaves
    /// LabelDock and ControlDock unset.
    /// </summary>
    public static TextBoxControl Create(int parameterId, UiControl uiControl, object defaultValue)
    {
        return new TextBoxControl(uiControl.RestrictedChars)
        {
            Wrap = uiControl.TextWrap,
            ValidationRule = uiControl.Validate,
            Disabled = uiControl.Disabled,
            ReadOnly = uiControl.ReadOnly,
            Property = PropertyVault.Default.GenerateProperty(parameterId, uiControl, defaultValue),
            LabelControl = LabelControl.Create(uiControl)
        };
    }
}
