/*
 * Builds labelled unsigned integer inputs from a UiControl XML description. Both Create overloads
 * set the same validation rule, disabled and read-only flags, label and docking, and differ only
 * in how PropertyVault generates the backing property. When LabelDockTop is true the label docks
 * on top with the input below, otherwise the label is on the left and the input on the right.
 */
using System.Windows;
using System.Windows.Controls;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Factory;
using FMB.WpfCore.Interfaces;

namespace FMB.WpfCore.Controls
{
    public class UIntegerUpDownControl : LabeledControlBase
    {
        public override ControlType ControlType => ControlType.UIntegerUpDownControl;

        /// <summary>
        /// Builds a labelled unsigned integer input whose property comes from uiControl alone.
        /// </summary>
        public static UIntegerUpDownControl Create(UiControl uiControl)
        {
            // A label is always created here, and there is no isTableControl switch to suppress
            // it.
            return new UIntegerUpDownControl
            {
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
        /// This overload builds the property from an explicit parameter id and default value
        /// instead of deriving both from uiControl alone.
        /// </summary>
        public static UIntegerUpDownControl Create(int parameterId, UiControl uiControl, object defaultValue)
        {
            // defaultValue is passed on as an untyped object, together with parameterId, straight
            // to GenerateProperty.
            return new UIntegerUpDownControl
            {
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                Property = PropertyVault.Default.GenerateProperty(parameterId, uiControl, defaultValue),
                LabelControl = LabelControl.Create(uiControl),
                LabelDock = uiControl.LabelDockTop ? Dock.Top : Dock.Left,
                ControlDock = uiControl.LabelDockTop ? Dock.Bottom : Dock.Right
            };
        }
    }
}
