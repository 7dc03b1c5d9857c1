// Stand-in for the old 32feet.NET API (not in InTheHand.Net.Bluetooth 4.2.5): only the members this program calls.
using InTheHand.Net.Sockets;

namespace InTheHand.Net.Bluetooth
{
    public static class BluetoothLegacyExtensions
    {
        extension(BluetoothDeviceInfo device)
        {
            /// <summary>
            /// 4.2.5 reports only devices found by the inquiry that just ran, so none carries an
            /// older time: DateTime.MinValue, which callers read as "seen now".
            /// </summary>
            public DateTime LastSeen => DateTime.MinValue;
        }

        extension(BluetoothRadio)
        {
            /// <summary>
            /// Whether the machine has a Bluetooth radio.
            /// </summary>
            public static bool IsSupported => BluetoothRadio.Default != null;
        }
    }
}
