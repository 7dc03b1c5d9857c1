/*
 * A time picker control whose value is a number of minutes held in its generated Property. Create
 * copies state from a UiControl, and stores the label as a plain string instead of a LabelControl.
 */
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Factory;
using FMB.WpfCore.Interfaces;

namespace FMB.WpfCore.Controls
{
    public class TimePickerControl : LabeledControlBase
    {
        public override ControlType ControlType => ControlType.TimePickerControl;

        /// <summary>
        /// Reads through Property.GetValue and unboxes the result. The stored value must therefore
        /// be a boxed int, or the cast throws. Writes go straight to Property.UpdateValue.
        /// </summary>
        public int MinutesValue
        {
            get => (int)Property.GetValue();
            set => Property.UpdateValue(value);
        }

        public string Label { get; set; }

        public static TimePickerControl Create(UiControl uiControl)
        {
            return new TimePickerControl
            {
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                Property = PropertyVault.Default.GenerateProperty(uiControl),
                Label = uiControl.Label
            };
        }
    }
}
