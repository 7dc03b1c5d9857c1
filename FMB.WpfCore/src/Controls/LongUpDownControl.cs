/*
 * Builds a labeled numeric up-down control for one configured parameter, copying the validation
 * rule and the disabled and read-only flags from the UiControl.
 */
using Configuration.Generator.Conventions;
using System.Windows.Controls;

namespace FMB.WpfCore.Controls
{
    public class LongUpDownControl : LabeledControlBase
    {
        public override ControlType ControlType => ControlType.LongUpDown;

        public static LongUpDownControl Create(Configuration.Generator.Shared.XmlModels.UiControl uiControl)
        {
            // LabelDockTop puts the label on top and the control below it; otherwise the label
            // sits on the left and the control on the right.
            LongUpDownControl longUpDownControl = new()
            {
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                Property = Core.Factory.PropertyVault.Default.GenerateProperty(uiControl, string.Empty),
                LabelControl = LabelControl.Create(uiControl),
                LabelDock = uiControl.LabelDockTop ? Dock.Top : Dock.Left,
                ControlDock = uiControl.LabelDockTop ? Dock.Bottom : Dock.Right

            };

            return longUpDownControl;
        }
    }
}
