/*
 * Adds a label and the docking sides for label and control to ControlBase; only LabelControl goes
 * through SetProperty.
 */
using System.Windows.Controls;
using WPF.Base;

namespace FMB.WpfCore.Controls
{
    public abstract class LabeledControlBase : ControlBase
    {
        private LabelControl _labelControl;

        public Dock LabelDock { get; set; }
        public Dock ControlDock { get; set; }
        public LabelControl LabelControl
        {
            get => _labelControl;
            set => SetProperty(ref _labelControl, value);
        }
    }
}
