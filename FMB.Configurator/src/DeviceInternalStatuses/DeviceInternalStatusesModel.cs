using FMB.Configurator.DeviceInternalStatuses.Beacons;
using FMB.WpfCore.Interfaces;
using FMB.WpfCore.InternalStatuses;

namespace FMB.Configurator.DeviceInternalStatuses
{
    /// <summary>
    /// What the status screen shows from the last poll, and which device-dependent tabs it has.
    /// </summary>
    public class DeviceInternalStatusesModel : ModelAbstract
    {
        private BeaconsModel _beacons = new();
        private ICollection<EcoDrivingInternalRangeStatus> _ecoDrivingRangeStatuses = new List<EcoDrivingInternalRangeStatus>();
        private ICollection<EcoDrivingInternalStatus> _ecoDrivingStatuses = new List<EcoDrivingInternalStatus>();
        private StatusesModule _gsmInfo;
        private bool _maintenanceSupported;
        private StatusesModel _statuses;
        private bool _tst100LockSupported;

        /// <summary>
        /// The overview: device, GNSS, GSM, I/O and external I/O modules; null until the first
        /// successful poll.
        /// </summary>
        public StatusesModel Statuses
        {
            get => _statuses;
            set => SetProperty(ref _statuses, value);
        }

        /// <summary>
        /// The GSM module of Statuses: GSM status, GPRS traffic, records, SMS count and sockets.
        /// </summary>
        public StatusesModule GsmInfo
        {
            get => _gsmInfo;
            set => SetProperty(ref _gsmInfo, value);
        }

        public BeaconsModel Beacons
        {
            get => _beacons;
            set => SetProperty(ref _beacons, value);
        }

        public ICollection<EcoDrivingInternalStatus> EcoDrivingStatuses
        {
            get => _ecoDrivingStatuses;
            set => SetProperty(ref _ecoDrivingStatuses, value);
        }

        public ICollection<EcoDrivingInternalRangeStatus> EcoDrivingRangeStatuses
        {
            get => _ecoDrivingRangeStatuses;
            set => SetProperty(ref _ecoDrivingRangeStatuses, value);
        }

        public bool MaintenanceSupported
        {
            get => _maintenanceSupported;
            set => SetProperty(ref _maintenanceSupported, value);
        }

        public bool Tst100LockSupported
        {
            get => _tst100LockSupported;
            set => SetProperty(ref _tst100LockSupported, value);
        }
    }
}
