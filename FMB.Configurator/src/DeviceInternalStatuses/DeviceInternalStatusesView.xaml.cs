using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses
{
    /// <summary>
    /// The status screen; its DataContext is a DeviceInternalStatusesViewModel.
    /// </summary>
    public partial class DeviceInternalStatusesView : UserControl
    {
        public DeviceInternalStatusesView()
        {
            InitializeComponent();
        }
    }
}
