/*
 * Arranges the flat status list into display modules, each with a header and name/value rows. Map
 * builds five top-level modules in a fixed order: device, GNSS, GSM, IO and external IO. GNSS and
 * GSM hold nested sub-modules instead of rows. Statuses are routed only by their Group, so a
 * status whose group none of the filters selects is not shown.
 */
using System.Collections.Generic;
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;
using System.Linq;
using System.Windows;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;



namespace FMB.Configurator.DeviceInternalStatuses
{
    public class StatusesModel
    {
        public List<StatusesModule> Modules { get; set; }

        /// <summary>
        /// Each group filter enumerates statuses again. With a lazy source, such as
        /// StatusesMapper's, the conversions re-run once per filter.
        /// </summary>
        public static StatusesModel Map(IEnumerable<InternalStatus> statuses, ICollection<SocketsModelBase> sockets)
        {
            var model = new StatusesModel();
            model.Modules = [];
            model.Modules.Add(StatusesModule.MapDeviceStatus(statuses));
            model.Modules.Add(StatusesModule.MapGnssStatus(statuses));
            model.Modules.Add(StatusesModule.MapGsmInfo(statuses, sockets));
            model.Modules.Add(StatusesModule.MapIoInfo(statuses));
            model.Modules.Add(StatusesModule.MapExternalIoInfo(statuses));
            return model;
        }
    }

    public class StatusesModule
    {
        public string Header { get; set; }

        public List<KeyValuePair<string, string>> Statuses { get; set; }

        public List<StatusesModule> NestedModules { get; set; }

        /// <summary>
        /// The private constructor forces creation through the factory methods below.
        /// </summary>
        private StatusesModule()
        {
        }

        /// <summary>
        /// Only Statuses is initialised here, and NestedModules stays null. CreateEmptyWithNested
        /// does the reverse.
        /// </summary>
        public static StatusesModule CreateEmpty(string header)
        {
            return new StatusesModule { Header = header, Statuses = [] };
        }

        public static StatusesModule CreateEmptyWithNested(string header)
        {
            return new StatusesModule { Header = header, NestedModules = [] };
        }

        public static StatusesModule Map(string header, IEnumerable<InternalStatus> statuses)
        {
            // Each row is the status Name paired with its Value's ToString(), so a status with a
            // null Value throws here.
            return new StatusesModule { Header = header, Statuses = statuses.Select(s => new KeyValuePair<string, string>(s.Name, s.Value.ToString())).ToList() };
        }

        public static StatusesModule MapDeviceStatus(IEnumerable<InternalStatus> statuses)
        {
            return Map(StaticLoc.DeviceInfo, statuses.Where(s => s.Group == InternalStatusGroup.DeviceInfo));
        }

        public static StatusesModule MapIoInfo(IEnumerable<InternalStatus> statuses)
        {
            return Map(StaticLoc.IOInfo, statuses.Where(s => s.Group == InternalStatusGroup.IoInfo));
        }

        public static StatusesModule MapExternalIoInfo(IEnumerable<InternalStatus> statuses)
        {
            return Map(StaticLoc.ExternalIOInfo, statuses.Where(s => s.Group == InternalStatusGroup.ExternalIoInfo));
        }

        public static StatusesModule MapGnssStatus(IEnumerable<InternalStatus> statuses)
        {
            var gnssInfo = CreateEmptyWithNested(StaticLoc.GNSSInfo);
            gnssInfo.NestedModules.Add(Map(StaticLoc.GnssStatus, statuses.Where(s => s.Group == InternalStatusGroup.GnssStatus)));
            gnssInfo.NestedModules.Add(Map(StaticLoc.SatellitesVisible, statuses.Where(s => s.Group == InternalStatusGroup.SatellitesVisible)));
            gnssInfo.NestedModules.Add(Map(StaticLoc.SatellitesInUse, statuses.Where(s => s.Group == InternalStatusGroup.SatellitesInUse)));
            gnssInfo.NestedModules.Add(Map(StaticLoc.Location, statuses.Where(s => s.Group == InternalStatusGroup.Location)));
            return gnssInfo;
        }

        /// <summary>
        /// The Sockets sub-module is built from the socket models rather than from statuses.
        /// </summary>
        public static StatusesModule MapGsmInfo(IEnumerable<InternalStatus> statuses, ICollection<SocketsModelBase> sockets)
        {
            var gsmInfo = CreateEmptyWithNested(StaticLoc.GSMInfo);
            gsmInfo.NestedModules.Add(Map(StaticLoc.GSMStatus, statuses.Where(s => s.Group == InternalStatusGroup.GsmStatus)));
            gsmInfo.NestedModules.Add(Map(StaticLoc.GPRSTraffic, statuses.Where(s => s.Group == InternalStatusGroup.GprsTraffic)));
            gsmInfo.NestedModules.Add(Map(StaticLoc.Records, statuses.Where(s => s.Group == InternalStatusGroup.Records)));
            gsmInfo.NestedModules.Add(Map(StaticLoc.SmsCount, statuses.Where(s => s.Group == InternalStatusGroup.SmsCount)));
            var socketStatuses = new List<KeyValuePair<string, string>>();
            foreach (var socket in sockets) {
                // The Type row is added only when the type is visible and non-empty. The
                // label/socket row below is added for every socket, so each socket gives one or
                // two rows.
                if (socket.TypeVisibility == Visibility.Visible
                    && !string.IsNullOrEmpty(socket.Type)
                ) {
                    socketStatuses.Add(new (StaticLoc.Type, socket.Type));
                }
                socketStatuses.Add(new(socket.SocketLabel, socket.Socket));
            }
            gsmInfo.NestedModules.Add(new StatusesModule { Header = StaticLoc.Sockets, Statuses = socketStatuses});
            return gsmInfo;
        }
    }
}
