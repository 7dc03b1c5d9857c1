using System;
using System.Text;
using SerialPortWrapper;

namespace FMB.Core.Communication.Commands.BluetoothControlCommands;

public sealed class BluetoothControlCommand : ICommand
{
    private BluetoothControlCommand(byte[] bytes)
    {
        Bytes = bytes;
    }

    public byte[] Bytes { get; }

    public static BluetoothControlCommand Create(BtScan subcmd, string parameter = null)
    {
        if (string.IsNullOrEmpty(parameter))
        {
            // An empty string counts as missing here, just like null, so EnableDiscoverable fails
            // in both cases.
            if (subcmd == BtScan.EnableDiscoverable)
                throw new ArgumentNullException(parameter, "Value can't be null");

            return new BluetoothControlCommand(Encoding.ASCII.GetBytes($":cfg_btcmd:0,{(int)subcmd}\r"));
        }

        // For example, a subcommand with value 3 and parameter "X" produces ":cfg_btcmd:0,3,X\r".
        return new BluetoothControlCommand(Encoding.ASCII.GetBytes($":cfg_btcmd:0,{(int)subcmd},{parameter}\r"));
    }

    public static BluetoothControlCommand Create(BtCtrl subcmd, string parameter = null)
    {
        if (!string.IsNullOrEmpty(parameter))
            return new BluetoothControlCommand(Encoding.ASCII.GetBytes($":cfg_btcmd:1,{(int)subcmd},{parameter}\r"));

        // This check only runs when no parameter is given, because a non-empty parameter already
        // returned above.
        if (subcmd == BtCtrl.ClearPairedByAddress)
            throw new ArgumentNullException(parameter, "Value can't be null");

        return new BluetoothControlCommand(Encoding.ASCII.GetBytes($":cfg_btcmd:1,{(int)subcmd}\r"));
    }

    public static BluetoothControlCommand Create(BtPair subcmd, string parameter = null)
    {
        if (!string.IsNullOrEmpty(parameter))
            return new BluetoothControlCommand(Encoding.ASCII.GetBytes($":cfg_btcmd:2,{(int)subcmd},{parameter}\r"));

        // Both of these pairing subcommands need a parameter; the other BtPair values may omit it.
        if (subcmd == BtPair.StartPairingByAddress) throw new ArgumentNullException(parameter, "Value can't be null");
        if (subcmd == BtPair.EnterPin) throw new ArgumentNullException(parameter, "Value can't be null");

        return new BluetoothControlCommand(Encoding.ASCII.GetBytes($":cfg_btcmd:2,{(int)subcmd}\r"));
    }
}
