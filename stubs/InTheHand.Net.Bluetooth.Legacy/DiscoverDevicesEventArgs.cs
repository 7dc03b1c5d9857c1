// Stand-in for the old 32feet BluetoothComponent API (absent from InTheHand.Net.Bluetooth 4.2.5):
// only the members this program calls.
using System.ComponentModel;
using InTheHand.Net.Sockets;

namespace InTheHand.Net.Bluetooth
{
    /// <summary>
    /// Devices found by one inquiry, or the error that ended it (then Devices is empty).
    /// UserState is the state object given to DiscoverDevicesAsync.
    /// </summary>
    public class DiscoverDevicesEventArgs : AsyncCompletedEventArgs
    {
        public DiscoverDevicesEventArgs(BluetoothDeviceInfo[] devices, Exception error, object userState)
            : base(error, false, userState)
        {
            Devices = devices;
        }

        public BluetoothDeviceInfo[] Devices { get; }
    }
}
