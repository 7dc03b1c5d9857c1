/*
 * Describes one connected device as a set of plain settable properties, and defines SimStatus, a
 * closed set of named SIM states that can be recovered from their text names. Every
 * ConnectedDevice setter goes through the base class's SetProperty, and none validates or relates
 * values, so fields such as Supported, ShowError or ErrorMessage stay independent of each other
 * until callers set them. SimStatus registers each of its five instances by name while the type
 * initializes, and the explicit string cast looks them up in that registry.
 */
using WPF.Base;

namespace FMB.Configurator.RS232
{
    public class ConnectedDevice : Model
    {
        private string _deviceName;
        private string _port;
        private string _hwVersion;
        private string _imei;
        private string _configurationVersion;
        private string _firmwareVersion;
        private int _activeSim;
        /// <summary>
        /// Both SIM slots are null until assigned, since SimStatus is a class with no default
        /// instance.
        /// </summary>
        private SimStatus _sim1Status;
        private SimStatus _sim2Status;
        private int _activeSimRetryLeft;
        private bool _supported;
        private bool _infoAvaliable;
        private string _errorMessage;
        private string _supportedVersion;
        private ConnectionType _connectionType;
        private bool _connected;
        private string _successMessage;
        private bool _showError;
        private bool _showSuccess;

        public string DeviceName
        {
            get { return _deviceName; }
            set { SetProperty(ref _deviceName, value); }
        }

        public string Port
        {
            get { return _port; }
            set { SetProperty(ref _port, value); }
        }

        public string HwVersion
        {
            get { return _hwVersion; }
            set { SetProperty(ref _hwVersion, value); }
        }

        public string Imei
        {
            get { return _imei; }
            set { SetProperty(ref _imei, value); }
        }

        public string ConfigurationVersion
        {
            get { return _configurationVersion; }
            set { SetProperty(ref _configurationVersion, value); }
        }

        public string FirmwareVersion
        {
            get { return _firmwareVersion; }
            set { SetProperty(ref _firmwareVersion, value); }
        }

        /// <summary>
        /// Kept as a raw int; nothing here checks it against the two SIM status properties.
        /// </summary>
        public int ActiveSim
        {
            get { return _activeSim; }
            set { SetProperty(ref _activeSim, value); }
        }

        public SimStatus Sim1Status
        {
            get { return _sim1Status; }
            set { SetProperty(ref _sim1Status, value); }
        }

        public SimStatus Sim2Status
        {
            get { return _sim2Status; }
            set { SetProperty(ref _sim2Status, value); }
        }

        public int ActiveSimRetryLeft
        {
            get { return _activeSimRetryLeft; }
            set { SetProperty(ref _activeSimRetryLeft, value); }
        }

        public bool Supported
        {
            get { return _supported; }
            set { SetProperty(ref _supported, value); }
        }

        public bool InfoAvaliable
        {
            get { return _infoAvaliable; }
            set { SetProperty(ref _infoAvaliable, value); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { SetProperty(ref _errorMessage, value); }
        }

        public string SupportedVersion
        {
            get { return _supportedVersion; }
            set { SetProperty(ref _supportedVersion, value); }
        }

        public ConnectionType ConnectionType
        {
            get { return _connectionType; }
            set { SetProperty(ref _connectionType, value); }
        }

        public bool Connected
        {
            get { return _connected; }
            set { SetProperty(ref _connected, value); }
        }

        public string SuccessMessage
        {
            get { return _successMessage; }
            set { SetProperty(ref _successMessage, value); }
        }

        public bool ShowError
        {
            get { return _showError; }
            set { SetProperty(ref _showError, value); }
        }

        public bool ShowSuccess
        {
            get { return _showSuccess; }
            set { SetProperty(ref _showSuccess, value); }
        }
    }

    /// <summary>
    /// Sealed with a private constructor, so the five static fields are the only instances and
    /// reference equality compares states.
    /// </summary>
    public sealed class SimStatus
    {
        /// <summary>
        /// Must stay declared before the static instances: static initializers run in textual
        /// order, so moving this below them would leave it null when the constructors register,
        /// failing type initialization.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, SimStatus> Instance = new System.Collections.Generic.Dictionary<string, SimStatus>();

        public static readonly SimStatus Absent = new SimStatus(0, "ABSENT");
        public static readonly SimStatus Init = new SimStatus(1, "INIT");
        public static readonly SimStatus PinNeed = new SimStatus(2, "NEED PIN");
        public static readonly SimStatus Entering = new SimStatus(3, "ENTERING");
        public static readonly SimStatus Working = new SimStatus(4, "WORKING");

        private readonly string _name;
        private readonly int _value;

        private SimStatus(int value, string name)
        {
            _name = name;
            _value = value;
            // Registers the instance under its display name; a repeated name would overwrite the
            // earlier entry, so names must stay unique for the cast to return the right state.
            Instance[name] = this;
        }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Maps text back to a state by exact, case-sensitive match on the display name, e.g. "NEED
        /// PIN" yields PinNeed, while "need pin" or any unknown text throws InvalidCastException; a
        /// null string makes the dictionary lookup throw ArgumentNullException instead.
        /// </summary>
        public static explicit operator SimStatus(string str)
        {
            SimStatus value;
            if (Instance.TryGetValue(str, out value))
                return value;
            else
                throw new System.InvalidCastException();
        }
    }
}
