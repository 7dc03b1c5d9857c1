/*
 * Builds a masked text input from a UiControl XML description, either as a standalone labelled
 * control or as a table cell without a label. Create copies the mask, validation rule, disabled
 * and read-only flags and a property generated by PropertyVault, then docks label and input from
 * LabelDockTop: top and bottom when set, otherwise left and right.
 */
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Factory;
using System.Windows;
using System.Windows.Controls;
using FMB.WpfCore.Interfaces;

namespace FMB.WpfCore.Controls
{
    public class TextBoxMaskedControl : LabeledControlBase
    {
        private string _mask;

        public override ControlType ControlType => ControlType.TextBoxMaskedControl;

        public string Mask
        {
            get => _mask;
            // Mask goes through SetProperty, so replacing it raises a change notification for
            // bound templates, unlike a plain auto-property.
            set => SetProperty(ref _mask, value);
        }

        /// <summary>
        /// Table cells pass isTableControl true so no label is created, because the column header
        /// already names the value; docking is still set from uiControl.
        /// </summary>
        public static TextBoxMaskedControl Create(UiControl uiControl, bool isTableControl = false)
        {
            return new TextBoxMaskedControl
            {
                Mask = uiControl.TextMask,
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                Property = PropertyVault.Default.GenerateProperty(uiControl),
                LabelControl = isTableControl ? null : LabelControl.Create(uiControl),
                LabelDock = uiControl.LabelDockTop ? Dock.Top : Dock.Left,
                ControlDock = uiControl.LabelDockTop ? Dock.Bottom : Dock.Right
            };
        }
    }
}
