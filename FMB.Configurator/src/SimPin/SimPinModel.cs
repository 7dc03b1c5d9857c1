/*
 * Holds the device the SIM PIN screen acts on and the two PIN numbers entered for it. The
 * constructor supplies an empty device, so ConnectedDevice is not null before the first update
 * arrives.
 */
using FMB.Configurator.RS232;
using Teltonika.WPF.Base;

namespace FMB.Configurator.SimPin
{
    public class SimPinModel : Model
    {
        public SimPinModel()
        {
            ConnectedDevice = new ConnectedDevice();
        }

        private ConnectedDevice _connectedDevice;
        public ConnectedDevice ConnectedDevice
        {
            get { return _connectedDevice; }
            set { SetProperty(ref _connectedDevice, value); }
        }

        private int _simPin1;
        public int SimPin1
        {
            get { return _simPin1; }
            set { SetProperty(ref _simPin1, value); }
        }

        private int _simPin2;
        public int SimPin2
        {
            get { return _simPin2; }
            set { SetProperty(ref _simPin2, value); }
        }
    }
}
