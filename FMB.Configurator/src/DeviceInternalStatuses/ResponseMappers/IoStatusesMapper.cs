/*
 * Turns the merged status replies into the I/O tab groups, the eco-driving lists, the LLS sensor
 * list and the TST100 lock values. StatusValues.Latest first turns the replies into a dictionary
 * keyed by status id. Every group is then built by looking ids up in that dictionary, through
 * fixed id-to-name tables, so an id the device did not send adds nothing. Names pass through
 * Translator. IIoStatusesTypeValidator decides from the internal statuses which adapter table is
 * used.
 */
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
    /// <summary>
    /// Maps the I/O side of the status replies: the I/O elements the configuration names, the OBD
    /// or LV-CAN values (whichever adapter IoStatusesTypeValidator finds), FMS, tachograph and
    /// eco-driving values, the fuel level sensors, and the TST100 lock statuses.
    /// </summary>
    public class IoStatusesMapper : IIoStatusesMapper
    {
        // Status id to English name (also the translation key), one table per kind.
        private static readonly Dictionary<uint, string> ObdStatuses = new()
        {
            {30u, "Number of DTC"}, {31u, "Engine load"}, {32u, "Coolant temperature"}, {36u, "Engine RPM"},
            {37u, "Vehicle speed"}, {41u, "Throttle position"}, {42u, "Runtime since engine start"}, {48u, "Fuel level"},
        };

        /// <summary>
        /// Ids in this table and in ObdStatuses are kept off the configured I/O list in Map. Adding
        /// an id to either table therefore also hides that id there.
        /// </summary>
        private static readonly Dictionary<uint, string> LvcanStatuses = new()
        {
            {81u, "Vehicle speed"}, {82u, "Accelerator pedal position"}, {83u, "Fuel consumed"}, {84u, "Fuel level"},
            {85u, "Engine RPM"}, {87u, "Total mileage"}, {89u, "Fuel level (%)"},
        };

        private static readonly Dictionary<uint, string> FmsStatuses = new()
        {
            {1024u, "Wheel based speed"}, {1025u, "Accelerator pedal position"}, {1026u, "Engine total fuel used"},
            {1027u, "Fuel level"}, {1028u, "Engine speed"}, {1029u, "Total vehicle distance"},
            {1030u, "Engine coolant temperature"}, {1031u, "Engine total hours"},
        };

        private static readonly Dictionary<uint, string> TachographStatuses = new()
        {
            {1056u, "Driver 1 card"}, {1057u, "Driver 2 card"}, {1058u, "Driver 1 working state"},
            {1059u, "Driver 2 working state"}, {1060u, "Tachograph vehicle speed"},
        };

        /// <summary>
        /// Values are strings "distance;fuel consumption;time;count".
        /// </summary>
        private static readonly Dictionary<uint, string> EcoDrivingStatuses = new()
        {
            {1088u, "Harsh acceleration"}, {1089u, "Harsh braking"}, {1090u, "Harsh cornering"},
            {1091u, "Overspeeding"}, {1092u, "Idling"}, {1093u, "Cruise control"},
        };

        /// <summary>
        /// Values are strings "range;distance;fuel consumption;time".
        /// </summary>
        private static readonly Dictionary<uint, string> EcoDrivingRangeStatuses = new()
        {
            {1120u, "Engine speed band 1"}, {1121u, "Engine speed band 2"}, {1122u, "Engine speed band 3"}, {1123u, "Engine speed band 4"},
        };

        /// <summary>
        /// Fuel level of each LLS sensor in the I/O status reply; MaintenanceViewModel measures by
        /// these ids.
        /// </summary>
        private static readonly Dictionary<uint, string> LlsSensors = new()
        {
            {201u, "LLS 1 fuel level"}, {203u, "LLS 2 fuel level"}, {210u, "LLS 3 fuel level"},
            {212u, "LLS 4 fuel level"}, {214u, "LLS 5 fuel level"},
        };

        private readonly IIoStatusesTypeValidator _ioStatusesTypeValidator;

        public IoStatusesMapper(IIoStatusesTypeValidator ioStatusesTypeValidator)
        {
            _ioStatusesTypeValidator = ioStatusesTypeValidator;
        }

        public MappedIoStatuses Map(List<ResponseValue> response, List<IoConfiguration> ioConfigurations, Dictionary<uint, InternalStatus> internalStatuses, bool tst100LockFunctionality)
        {
            // Every lookup below goes through this id-to-value dictionary, so an id missing from
            // the replies produces no entry in any group.
            var values = StatusValues.Latest(response);
            var result = new MappedIoStatuses();

            // The OBD and LV-CAN ids are shown with the adapter values only, not again as I/O.
            foreach (var ioItem in ioConfigurations.SelectMany(x => x.IoItems).DistinctBy(x => x.IoId))
            {
                // DistinctBy keeps the first item for an id that several configurations define,
                // and negative ids are skipped before the cast to uint. Example: a configured IoId
                // of 36 is in ObdStatuses and is skipped. One of 200 is listed if the replies hold
                // id 200.
                if (ioItem.IoId >= 0 && !ObdStatuses.ContainsKey((uint)ioItem.IoId) && !LvcanStatuses.ContainsKey((uint)ioItem.IoId)
                    && values.TryGetValue((uint)ioItem.IoId, out var value))
                {
                    result.IoItemStatuses.Add(new InternalStatus(Translator.Translate(ioItem.Name), value, InternalStatusGroup.IoInfo));
                }
            }

            // Devices that report adapter presence (789/790) are judged by it alone.
            var presenceSupported = internalStatuses[789u].Value is not null || internalStatuses[790u].Value is not null;
            // Any validator result other than LvCan or Obd gives an empty table, so no adapter
            // values are shown.
            var adapterStatuses = _ioStatusesTypeValidator.Validate(internalStatuses, presenceSupported) switch
            {
                IoStatusesType.LvCan => LvcanStatuses,
                IoStatusesType.Obd => ObdStatuses,
                _ => new Dictionary<uint, string>(),
            };

            // Adapter, FMS and tachograph values all go in under the ExternalIoInfo group, while
            // the configured elements above use IoInfo.
            AddStatuses(result.IoExternalStatuses, adapterStatuses, values);
            AddStatuses(result.FmsIoStatuses, FmsStatuses, values);
            AddStatuses(result.TachographIoStatuses, TachographStatuses, values);

            foreach (var (id, name) in EcoDrivingStatuses.Where(x => values.ContainsKey(x.Key)))
            {
                // The value is passed on in its string form, which holds the semicolon-separated
                // parts described on the table.
                result.FmsEcoDrivingStatuses.Add(new EcoDrivingInternalStatus(Translator.Translate(name), values[id].ToString()));
            }

            foreach (var (id, name) in EcoDrivingRangeStatuses.Where(x => values.ContainsKey(x.Key)))
            {
                result.FmsEcoDrivingRangeStatuses.Add(new EcoDrivingInternalRangeStatus(Translator.Translate(name), values[id].ToString()));
            }

            foreach (var (id, name) in LlsSensors.Where(x => values.ContainsKey(x.Key)))
            {
                // Only sensors whose fuel level id is present in the replies are listed, each
                // keyed by that id.
                result.LlsSensorsStatuses.Add(new LlsSensor((int)id, Translator.Translate(name)));
            }

            // Lock values are filled only when the feature is on. Convert.ToInt32 turns the boxed
            // value into a number and throws if the value cannot be converted.
            if (tst100LockFunctionality)
            {
                foreach (var lockStatuses in result.Tst100LockStatuses)
                {
                    // A lock or battery id missing from the replies leaves that value on the lock
                    // status as it was.
                    if (values.TryGetValue((uint)lockStatuses.LockStatusId, out var lockStatus))
                    {
                        lockStatuses.LockStatusValue = Convert.ToInt32(lockStatus);
                    }

                    if (values.TryGetValue((uint)lockStatuses.BatteryLevelStatusId, out var batteryLevel))
                    {
                        lockStatuses.BatteryLevelStatusValue = Convert.ToInt32(batteryLevel);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds one entry, in the ExternalIoInfo group, for each table id that has a value.
        /// </summary>
        private static void AddStatuses(ICollection<InternalStatus> statuses, Dictionary<uint, string> table, Dictionary<uint, object> values)
        {
            foreach (var (id, name) in table.Where(x => values.ContainsKey(x.Key)))
            {
                statuses.Add(new InternalStatus(Translator.Translate(name), values[id], InternalStatusGroup.ExternalIoInfo));
            }
        }
    }
}
