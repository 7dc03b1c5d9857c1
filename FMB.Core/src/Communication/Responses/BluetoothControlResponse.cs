/*
 * Parses a "<BTCMDRES>" text reply into a Bluetooth control result chosen by its command and
 * status numbers.
 */
using Configurator.Shared.Functional;
using SerialPortWrapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FMB.Core.Communication.Responses;

public static class BluetoothControlResponse
{
    public static Maybe<BluetoothControlInfo> GetResponseValues(Response responseBase)
    {
        if (!responseBase.Text.StartsWith("<BTCMDRES>"))
        {
            return default(BluetoothControlInfo);
        }

        // The tag and carriage returns are removed and the rest is split on commas. Empty fields
        // are kept so that positions stay fixed. At least the command, the status and one value
        // are needed.
        var split = responseBase.Text.Replace("<BTCMDRES>", "").Replace("\r", "").Split(new string[] { "," }, StringSplitOptions.None);
        if (split.Length < 3) return default(BluetoothControlInfo);

        if (!int.TryParse(split[0], out int command)) return default(BluetoothControlInfo);
        if (!int.TryParse(split[1], out int status)) return default(BluetoothControlInfo);

        // Command 0 with status 2 is a scan state whose flag is true only when the third field is
        // exactly "1".
        if (command == 0 && status == 2)
        {
            return new BluetoothControlInfoScanState(command, status, string.Equals(split[2], "1", StringComparison.Ordinal));
        }

        if (command == 2 && status == 0)
        {
            if (!int.TryParse(split[2], out int value)) return default(BluetoothControlInfo);
            return new BluetoothControlInfoPairingState(command, status, value);
        }

        if (command == 1 && (status == 0 || status == 1) && split.Length > 3)
        {
            var bluetoothControlInfoDevList = new BluetoothControlInfoDevList(command, status);
            // Fields are read in address/name pairs from indexes 3/4 up to 21/22, so a list reply
            // must hold at least 23 fields, and the third field is not used. An address made only
            // of zeros is skipped, and an empty name falls back to the address.
            for (var i = 2; i < 12; i++)
            {
                var address = split[i * 2 - 1];
                if (address.All(x => x == '0')) continue;
                var name = string.IsNullOrEmpty(split[i * 2]) ? address : split[i * 2];
                bluetoothControlInfoDevList.List.Add(address, name);
            }

            return bluetoothControlInfoDevList;
        }

        // Any other command/status pair gives the generic result, with its flag taken from the
        // third field.
        return new BluetoothControlInfoDefault(command, status, string.Equals(split[2], "1", StringComparison.Ordinal));
    }
}
