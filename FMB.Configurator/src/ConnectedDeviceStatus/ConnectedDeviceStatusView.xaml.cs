/*
 * Code-behind for the connected-device status control. It sets its view model as DataContext
 * before InitializeComponent, so XAML bindings resolve against it from the start.
 */
using System.Windows.Controls;
using FMB.Core;

namespace FMB.Configurator.ConnectedDeviceStatus
{
    /// <summary>
    /// Interaction logic for ConnectedDeviceStatusView.xaml
    /// </summary>
    public partial class ConnectedDeviceStatusView : UserControl
    {
        public ConnectedDeviceStatusView()
        {
            DataContext = ResourceLocator.GetInstance<ConnectedDeviceStatusViewModel>();

            InitializeComponent();
        }
    }
}
