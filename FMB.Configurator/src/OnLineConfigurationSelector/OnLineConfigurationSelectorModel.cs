/*
 * Keeps a collection of ConnectedDevice entries and a separate single ConnectedDevice selection,
 * each assigned through the base class's SetProperty.
 */
using System.Collections.ObjectModel;
using FMB.Configurator.RS232;
using WPF.Base;

namespace FMB.Configurator.OnLineConfigurationSelector
{
    public class OnLineConfigurationSelectorModel : Model
    {
        private ObservableCollection<ConnectedDevice> _connectedDevices;
        private ConnectedDevice _connectedDevice;

        public OnLineConfigurationSelectorModel()
        {
            // Starts with an empty collection so the list is not null after construction; the
            // selection stays null until set.
            ConnectedDevices = new ObservableCollection<ConnectedDevice>();
        }

        public ObservableCollection<ConnectedDevice> ConnectedDevices
        {
            get { return _connectedDevices; }
            set { SetProperty(ref _connectedDevices, value); }
        }

        public ConnectedDevice ConnectedDevice
        {
            get { return _connectedDevice; }
            set { SetProperty(ref _connectedDevice, value); }
        }
    }
}
