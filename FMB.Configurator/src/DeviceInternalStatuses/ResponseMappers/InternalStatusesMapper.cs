using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
    /// <summary>
    /// Maps the device, GNSS, GSM and vehicle-adapter statuses of the status reply. The display
    /// converters of StatusesMapper and IoStatusesTypeValidator rely on the ids and value types
    /// noted in the table.
    /// </summary>
    public class InternalStatusesMapper : IInternalStatusesMapper
    {
        /// <summary>
        /// Internal battery level and charging flag; hardware with the H3 option has no internal
        /// battery, so they are not shown there.
        /// </summary>
        private static readonly uint[] BatteryIds = [775u, 776u];

        /// <summary>
        /// Status id to display name and group.
        /// </summary>
        private readonly Dictionary<uint, InternalStatus> _statuses = new()
        {
            // Device
            {771u, Status("status.device_time", "Device time", InternalStatusGroup.DeviceInfo)}, // u32 Unix seconds
            {772u, Status("status.uptime", "Uptime", InternalStatusGroup.DeviceInfo)}, // u32 seconds
            {773u, Status("status.external_voltage", "External voltage", InternalStatusGroup.DeviceInfo)}, // u32 mV
            {774u, Status("status.battery_voltage", "Battery voltage", InternalStatusGroup.DeviceInfo)}, // u32 mV
            {775u, Status("status.battery_level", "Battery level", InternalStatusGroup.DeviceInfo)}, // u8 %
            {776u, Status("status.battery_charging", "Battery charging", InternalStatusGroup.DeviceInfo)}, // u8 1 = charging
            {777u, Status("status.sd_card", "SD card", InternalStatusGroup.DeviceInfo)}, // u8 0 = no card
            {778u, Status("status.sd_card_free", "SD card free", InternalStatusGroup.DeviceInfo)}, // u64 bytes
            {779u, Status("status.sd_card_size", "SD card size", InternalStatusGroup.DeviceInfo)}, // u64 bytes
            // GNSS
            {256u, Status("status.fix", "Fix", InternalStatusGroup.GnssStatus)}, // u8 0 = no fix, 1 = fix
            {257u, Status("status.gnss_state", "GNSS state", InternalStatusGroup.GnssStatus)}, // u8 0 on .. 4 ultra deep sleep
            {258u, Status("status.time_since_fix", "Time since fix", InternalStatusGroup.GnssStatus)}, // u32 seconds
            {259u, Status("status.satellites_in_use", "Satellites in use", InternalStatusGroup.SatellitesInUse)}, // u8
            {260u, Status("status.gps", StaticLoc.Gps, InternalStatusGroup.SatellitesVisible)}, // u8, always sent
            {261u, Status("status.glonass", "GLONASS", InternalStatusGroup.SatellitesVisible)}, // u8
            {262u, Status("status.galileo", "Galileo", InternalStatusGroup.SatellitesVisible)}, // u8
            {263u, Status("status.beidou", "BeiDou", InternalStatusGroup.SatellitesVisible)}, // u8
            {264u, Status("status.altitude", "Altitude", InternalStatusGroup.Location)}, // i16 m
            {265u, Status("status.latitude", "Latitude", InternalStatusGroup.Location)}, // f64 degrees
            {266u, Status("status.longitude", "Longitude", InternalStatusGroup.Location)}, // f64 degrees
            {267u, Status("status.speed", "Speed", InternalStatusGroup.Location)}, // u16 km/h
            // GSM
            {512u, Status("status.modem", "Modem", InternalStatusGroup.GsmStatus)}, // u8 1 = on, 4 = deep sleep
            {513u, Status("status.sim_state", "SIM state", InternalStatusGroup.GsmStatus)}, // u8 0 ready .. 4 PUK2
            {514u, Status("status.operator", "Operator", InternalStatusGroup.GsmStatus)}, // u32 operator code
            {515u, Status("status.signal_level", "Signal level", InternalStatusGroup.GsmStatus)}, // u8 0..5
            {516u, Status("status.gprs", "GPRS", InternalStatusGroup.GsmStatus)}, // u8 1 = activated
            {541u, Status("status.records", "Records in memory", InternalStatusGroup.Records)}, // u32
            {542u, Status("status.last_record_sent", "Last record sent", InternalStatusGroup.Records)}, // u32 Unix seconds
            {543u, Status("status.last_server_response", "Last server response", InternalStatusGroup.Records)}, // u32 Unix seconds
            {544u, Status("status.data_sent", "Data sent", InternalStatusGroup.GprsTraffic)}, // u64 bytes
            {545u, Status("status.data_received", "Data received", InternalStatusGroup.GprsTraffic)}, // u64 bytes
            {546u, Status("status.sms_sent", "SMS sent", InternalStatusGroup.SmsCount)}, // u32
            {547u, Status("status.sms_received", "SMS received", InternalStatusGroup.SmsCount)}, // u32
            // Vehicle adapters (IoStatusesTypeValidator)
            {550u, Status("status.obd_vin", "OBD VIN", InternalStatusGroup.ExternalIoInfo)}, // string, empty = no OBD
            {551u, Status("status.obd_protocol", "OBD protocol", InternalStatusGroup.ExternalIoInfo)}, // u8 0 = none
            {552u, Status("status.lvcan_program", "LV-CAN program number", InternalStatusGroup.ExternalIoInfo)}, // u16 0 = none
            {553u, Status("status.lvcan_version", "LV-CAN software version", InternalStatusGroup.ExternalIoInfo)}, // u32 0 = none
            {789u, Status("status.obd_connected", "OBD connected", InternalStatusGroup.ExternalIoInfo)}, // u8 1 = connected
            {790u, Status("status.lvcan_connected", "LV-CAN connected", InternalStatusGroup.ExternalIoInfo)}, // u8 1 = connected
        };

        public Dictionary<uint, InternalStatus> Map(List<ResponseValue> response, bool hardwareInfoContainsH3)
        {
            var values = StatusValues.Latest(response);
            return _statuses.ToDictionary(
                x => x.Key,
                x => values.TryGetValue(x.Key, out var value) && !(hardwareInfoContainsH3 && BatteryIds.Contains(x.Key))
                    ? new InternalStatus(x.Value.Name, value, x.Value.Group)
                    : new InternalStatus(x.Value.Name, x.Value.Group));
        }

        private static InternalStatus Status(string key, string english, InternalStatusGroup group) =>
            new(Translator.Translate(key, english), group);
    }
}
