using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Maintenance
{
    /// <summary>
    /// The maintenance tab; its DataContext is the MaintenanceViewModel.
    /// </summary>
    public partial class MaintenanceView : UserControl
    {
        public MaintenanceView()
        {
            InitializeComponent();
        }
    }
}
