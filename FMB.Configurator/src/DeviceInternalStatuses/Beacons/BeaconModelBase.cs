/*
 * Base model for one beacon reading: id, signal strength, battery voltage, temperature, extra text
 * and name, with an availability check for each of the three measurements.
 */
using System;

namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
    public abstract class BeaconModelBase
    {
        public abstract BeaconType BeaconType { get; }
        public string Id { get; set; }
        public int Rssi { get; set; }
        public ushort BatteryVoltage { get; set; }
        public short Temperature { get; set; }
        public bool RssiAvailable => Flags.HasFlag(BeaconBytes.Rssi);
        public bool BatteryVoltageAvailable => Flags.HasFlag(BeaconBytes.BatteryVoltage);
        public bool TemperatureAvailable => Flags.HasFlag(BeaconBytes.Temperature);
        /// <summary>
        /// Write-only from outside; readers use the three Available properties instead, each of
        /// which tests one bit of these flags with HasFlag.
        /// </summary>
        public BeaconBytes Flags { private get; set; }
        public string AdditionalData { get; set; }
        public string Name { get; set; }
    }
}
