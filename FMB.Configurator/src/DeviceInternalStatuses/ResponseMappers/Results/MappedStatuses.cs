/*
 * Result containers for one mapped device response. MappedStatuses holds the general status
 * dictionary, the I/O statuses, sockets, beacons and digital outputs, all of which the caller
 * assigns. MappedIoStatuses creates each of its lists empty in the constructor, so callers can add
 * to them without null checks, and carries a fixed table of five lock numbers with their status
 * ids.
 */
using FMB.Configurator.DeviceInternalStatuses.Beacons;
using FMB.Configurator.DeviceInternalStatuses.Douts;
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;
using FMB.WpfCore.InternalStatuses;
using SerialPortWrapper;
using System.Collections.Generic;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results
{
    public class MappedStatuses
    {
        public Dictionary<uint, InternalStatus> InternalStatuses { get; set; }
        public MappedIoStatuses IoStatuses { get; set; }
        public ICollection<SocketsModelBase> SocketsStatuses { get; set; }
        public BeaconsModel BeaconsStatuses { get; set; }
        public ICollection<Dout> DoutsStatuses { get; set; }
    }

    public class MappedIoStatuses
    {
        /// <summary>
        /// Lock ids step by 30 per lock, and each battery id is 10 above its lock id, e.g. lock 2
        /// uses 52700 and 52710.
        /// </summary>
        public readonly IReadOnlyCollection<LockInternalStatuses> Tst100LockStatuses = new List<LockInternalStatuses>
        {
            new(0,52640,52650),
            new(1,52670,52680),
            new(2,52700,52710),
            new(3,52730,52740),
            new(4,52760,52770),
        };
        
        /// <summary>
        /// Setters are private, so outside code fills these lists but cannot replace them.
        /// </summary>
        public MappedIoStatuses()
        {
            IoItemStatuses = new List<InternalStatus>();
            IoExternalStatuses = new List<InternalStatus>();
            FmsIoStatuses = new List<InternalStatus>();
            FmsEcoDrivingStatuses = new List<EcoDrivingInternalStatus>();
            FmsEcoDrivingRangeStatuses = new List<EcoDrivingInternalRangeStatus>();
            TachographIoStatuses = new List<InternalStatus>();
            LlsSensorsStatuses = new List<LlsSensor>();
        }

        public ICollection<InternalStatus> IoItemStatuses { get; private set; }
        public ICollection<InternalStatus> IoExternalStatuses { get; private set; }
        public ICollection<InternalStatus> FmsIoStatuses { get; private set; }
        public ICollection<EcoDrivingInternalStatus> FmsEcoDrivingStatuses { get; private set; }
        public ICollection<EcoDrivingInternalRangeStatus> FmsEcoDrivingRangeStatuses { get; private set; }
        public ICollection<InternalStatus> TachographIoStatuses { get; private set; }
        public ICollection<LlsSensor> LlsSensorsStatuses { get; private set; }
    }
}
