/*
 * Splits a byte buffer into beacon records and turns each one into a Beacon with a text id and
 * whichever optional readings its flag byte announces. The length of each record comes from its
 * own flag byte before the record is cut out, so records of different sizes can follow one another
 * in one buffer.
 */
using FMB.Configurator.DeviceInternalStatuses.Extensions;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
    /// <summary>
    /// Reads a beacon list: records one after another, each
    /// [flags:u8][UUID:16][major:u16][minor:u16] then, as the BeaconBytes flags say,
    /// [RSSI:i8 dBm][battery voltage:u16 mV][temperature:i16 °C], numbers big-endian.
    /// </summary>
    public class BeaconParser : IBeaconParser
    {
        private const int UuidLength = 16;
        private const int IdLength = UuidLength + 4;

        public ICollection<BeaconModelBase> Parse(byte[] data)
        {
            var beacons = new List<BeaconModelBase>();
            var offset = 0;
            while (offset < data.Length)
            {
                var flags = (BeaconBytes)data[offset];
                // Example: flags with Rssi and Temperature set give 1 + 20 + 1 + 2 = 24 bytes.
                // With no optional flags a record is 21 bytes.
                var length = 1 + IdLength
                    + (flags.HasFlag(BeaconBytes.Rssi) ? 1 : 0)
                    + (flags.HasFlag(BeaconBytes.BatteryVoltage) ? 2 : 0)
                    + (flags.HasFlag(BeaconBytes.Temperature) ? 2 : 0);
                // A last record that is shorter than its flags demand is dropped and parsing stops
                // there. The beacons already read are still returned.
                if (offset + length > data.Length)
                {
                    break;
                }

                var record = data.SubArray(offset, length);
                offset += length;

                var beacon = new Beacon
                {
                    Flags = flags,
                    Id = $"{Convert.ToHexString(record.SubArray(1, UuidLength))}:{EndianBitConverter.ToUInt16(record, 1 + UuidLength)}:{EndianBitConverter.ToUInt16(record, 3 + UuidLength)}",
                };

                // The optional fields sit in a fixed order (RSSI, then voltage, then temperature),
                // so position only moves past the fields that are present.
                var position = 1 + IdLength;
                if (flags.HasFlag(BeaconBytes.Rssi))
                {
                    beacon.Rssi = unchecked((sbyte)record[position]);
                    position += 1;
                }

                if (flags.HasFlag(BeaconBytes.BatteryVoltage))
                {
                    beacon.BatteryVoltage = EndianBitConverter.ToUInt16(record, position);
                    position += 2;
                }

                if (flags.HasFlag(BeaconBytes.Temperature))
                {
                    beacon.Temperature = EndianBitConverter.ToInt16(record, position);
                }

                beacons.Add(beacon);
            }

            return beacons;
        }
    }
}
