/*
 * WPF user control code-behind; its constructor does nothing beyond loading the XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.IoStatuses
{
    public partial class IoStatusesView : UserControl
    {
        public IoStatusesView()
        {
            InitializeComponent();
        }
    }
}
