/*
 * Builds a labeled text box control from a UiControl description. Create copies validation,
 * disabled and read-only state, makes the Property through PropertyVault.Default and positions the
 * label from LabelDockTop.
 */
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Factory;
using System.Windows;
using System.Windows.Controls;
using FMB.WpfCore.Interfaces;

namespace FMB.WpfCore.Controls
{
    public class TextBoxDomainControl : LabeledControlBase
    {
        public override ControlType ControlType => ControlType.TextBoxDomainControl;

        public static TextBoxDomainControl Create(UiControl uiControl)
        {
            return new TextBoxDomainControl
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
    }
}
