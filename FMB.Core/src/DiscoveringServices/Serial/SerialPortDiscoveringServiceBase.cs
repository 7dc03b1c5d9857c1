/*
 * Finds serial port names by querying Windows Management Instrumentation for Plug and Play devices
 * of the serial port class whose DeviceID starts with one of a fixed set of USB prefixes. It reads
 * the port name out of each device caption. If any query fails, it falls back to every serial port
 * name the system reports.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using SerialPortWrapper;

namespace FMB.Core.DiscoveringServices.Serial
{
    public sealed class SerialPortDiscoveringServiceBase : DiscoveringServiceBase
    {

        /// <summary>
        /// Descriptor for all serial ports.
        /// </summary>
        private const string DefaultClassGuid = "{4d36e978-e325-11ce-bfc1-08002be10318}";
        /// <summary>
        /// Each prefix gets its own query and is matched against DeviceID with a trailing %
        /// wildcard.
        /// </summary>
        private readonly List<string> _searchPatterns;

        public SerialPortDiscoveringServiceBase()
        : base(ConnectionType.Serial)
        {
            _searchPatterns =
            [
                @"USB\\VID_0E8D&PID_0023&MI_00",
                @"USB\\VID_0483&PID_5740",
                @"USB\\VID_1FC9&PID_0094",
                @"USB\\VID_0483&PID_5702&MI_00",
                @"USB\\VID_1D12&PID_0200"
            ];
        }

        protected override async ValueTask<System.Collections.Generic.HashSet<string>> DiscoverDeviceListCore(CancellationToken cancellationToken)
        {
            // The blocking queries run on a thread-pool thread. The token is not passed, so a scan
            // that has started runs to completion.
            return await Task.Run(DiscoverSerialPorts);
        }

        private HashSet<string> DiscoverSerialPorts()
        {
            // Case-insensitive, so names that differ only in case count once.
            var values = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // We'll try to do one pattern at a time
            try
            {
                foreach (var searchPattern in _searchPatterns)
                {
                    var query = $@"SELECT Caption FROM Win32_PnPEntity WHERE ClassGuid='{DefaultClassGuid}' AND DeviceID LIKE '{searchPattern}%'";
                    using (var woSearcher = new ManagementObjectSearcher(scope: @"root\CIMV2", queryString: query))
                    {
                        var foundObjects = woSearcher.Get().Cast<ManagementObject>();
                        foreach (var foundObject in foundObjects)
                        {
                            var caption = $"{foundObject["Caption"]}";
                            // Example: the caption USB Serial Device (COM7) gives start 18 and
                            // close 23, so Substring(19, 4) yields COM7. Captions without a
                            // well-ordered pair of parentheses are skipped, including the empty
                            // text produced by a null Caption.
                            var startIndex = caption.LastIndexOf('(');
                            var closeIndex = caption.LastIndexOf(')');
                            if (startIndex < 0 || closeIndex < 0 || closeIndex < startIndex)
                            {
                                continue;
                            }
                            var serialPortName = caption.Substring(startIndex + 1, closeIndex - startIndex - 1);
                            values.Add(serialPortName);
                        }
                    }
                }

                return values;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to get OS ports");
            }

            // Worst case
            try
            {
                // Reached only after a query failed. Names found so far are kept and joined with
                // every serial port the system lists, whether or not it matches a prefix.
                values.UnionWith(SerialPort.GetPortNames());
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to get Serial ports");
            }

            return values;
        }
    }
}
