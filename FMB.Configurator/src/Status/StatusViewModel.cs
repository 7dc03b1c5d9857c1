/*
 * Holds the ConnectedDevice exposed for status display and replaces it whole from connected-device
 * event arguments.
 */
using FMB.Configurator.RS232;
using Teltonika.WPF.Base;
using FMB.Configurator.Events;

namespace FMB.Configurator.Status
{
    public class StatusViewModel : ViewModel
    {
        private ConnectedDevice _connectedDevice;
        public ConnectedDevice ConnectedDevice 
        {
            get { return _connectedDevice; }
            set { SetProperty(ref _connectedDevice, value); }
        }

        public StatusViewModel()
        {
            ConnectedDevice = new ConnectedDevice();
        }

        /// <summary>
        /// A null device in the arguments becomes an empty one, so this handler never leaves
        /// ConnectedDevice null.
        /// </summary>
        public void UpdateConnectedDeviceStatus(object sender, ConnectedDeviceEventArgs e)
        {
            ConnectedDevice = e.ConnectedDevice ?? new ConnectedDevice();
        }
    }
}
