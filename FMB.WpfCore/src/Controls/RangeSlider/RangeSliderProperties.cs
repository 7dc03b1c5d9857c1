/*
 * Data holder for a range slider control: a caption, description and units as plain strings, and a
 * Value string stored through SetProperty.
 */
using Configuration.Generator.Conventions;

namespace FMB.WpfCore.Controls.RangeSlider
{
    public class RangeSliderProperties : ControlBase
    {
        private string _value;

        public string Caption { get; set; }

        public string Description { get; set; }

        public string Units { get; set; }

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        /// <summary>
        /// Fixed, so every instance reports itself as ControlType.RangeSlider.
        /// </summary>
        public override ControlType ControlType => ControlType.RangeSlider;
    }
}
