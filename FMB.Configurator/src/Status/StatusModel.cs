/*
 * Groups connection and device status values: link state, link kind, loaded configuration, IMEI,
 * active SIM number, per-SIM statuses, retry count and firmware version. Every setter passes
 * through the base SetProperty.
 */
using Teltonika.WPF.Base;

namespace FMB.Configurator.Status
{
    public class StatusModel : Model
    {
        private bool _connected;
        public bool Connected
        {
            get { return _connected; }
            set { SetProperty(ref _connected, value); }
        }

        /// <summary>
        /// This is free text here, unlike the ConnectionType.Com value the SIM PIN code compares
        /// against.
        /// </summary>
        private string _connectionType;
        public string ConnectionType
        {
            get { return _connectionType; }
            set { SetProperty(ref _connectionType, value); }
        }

        private string _loadedConfiguration;
        public string LoadedConfiguration
        {
            get { return _loadedConfiguration; }
            set { SetProperty(ref _loadedConfiguration, value); }
        }

        private string _imei;
        public string Imei
        {
            get { return _imei; }
            set { SetProperty(ref _imei, value); }
        }

        private int _activeSim;
        public int ActiveSim
        {
            get { return _activeSim; }
            set { SetProperty(ref _activeSim, value); }
        }

        /// <summary>
        /// The SIM statuses are strings here, while ConnectedDevice carries them as SimStatus
        /// values.
        /// </summary>
        private string _sim1Status;
        public string Sim1Status
        {
            get { return _sim1Status; }
            set { SetProperty(ref _sim1Status, value); }
        }

        private string _sim2Status;
        public string Sim2Status
        {
            get { return _sim2Status; }
            set { SetProperty(ref _sim2Status, value); }
        }

        private int _activeSimRetryLeft;
        public int ActiveSimRetryLeft
        {
            get { return _activeSimRetryLeft; }
            set { SetProperty(ref _activeSimRetryLeft, value); }
        }

        private string _firmwareVersion;
        public string FirmwareVersion
        {
            get { return _firmwareVersion; }
            set { SetProperty(ref _firmwareVersion, value); }
        }

    }
}
