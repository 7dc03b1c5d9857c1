/*
 * WPF user control code-behind whose constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Gsm
{
    public partial class GsmView : UserControl
    {
        public GsmView()
        {
            InitializeComponent();
        }
    }
}
