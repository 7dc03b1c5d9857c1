/*
 * Holds the observable state of one device: identity, firmware and hardware versions, SIM and
 * security status, connection flags and feature sets. Instances come only from derived classes,
 * and callers fill them in through the public setters. The constructor creates the three feature
 * objects and enables every firmware and hardware feature. Setting ConfigurationType to NotSet
 * later re-enables them on whichever FwHwFeatures object is current at that time.
 * SupportsLvcanFileUpload has no field of its own and is recomputed from LvcanIsPresent and
 * TetraFeatures on each read.
 */
using System;
using WPF.Base;
using FMB.Core.Conventions;
using FMB.Core.Helpers;
using FMB.Core.Helpers.Enums;
using SerialPortWrapper;
using Configuration.Generator;
using Configuration.Generator.Spec;
using FMB.Core.Communication.DeviceExceptionalFeatures;

namespace FMB.Core.Device;

/// <summary>
/// Shared device state; every setter goes through SetProperty so bindings are notified of changes.
/// </summary>
public abstract class DeviceBase : Model
{
    /// <summary>
    /// Starts at 0 until assigned, and the class places no range on which SIM numbers are valid.
    /// </summary>
    private int _activeSim;
    private bool _activeSimLockEnabled;
    private int _activeSimPinRetryLeft;
    private int _activeSimPukRetryLeft;
    private bool _areParametersLoaded;
    private bool _authorized;

    /// <summary>
    /// String fields have no initializer, so they stay null until a setter runs. Callers that read
    /// DeviceName, Imei, Keyword or the other text properties on a fresh device must allow for
    /// null.
    /// </summary>
    private string _blueFirmwareVersion;
    private string _chipId;
    private Guid _configurationIdentity;
    private bool _configurationSecured;

    private ConfigurationType _configurationType;
    private Version _configurationVersion;
    private bool _connected;
    private ConnectionType _connectionType;
    private IDeviceFeatures _deviceFeatures;
    private string _deviceName;
    private FwHwFeatures _features;
    private string _firmwareRevision;
    private Version _firmwareVersion;
    private string _fmType;
    private HardwareInformation _hardwareInfo;
    private HardwareVersion _hardwareVersion;
    private Guid _identity;
    private string _imei;
    private bool _infoAvailable;
    private bool _isFirmwareUpdating;
    /// <summary>
    /// Nullable, and null stays a valid value after assignment, so Key can be cleared as well as
    /// set.
    /// </summary>
    private IKey? _key;
    private string _keyword;
    private bool _keywordSupported;
    private bool _lvCanIsPresent;
    private string _port;
    private bool _readRecordsEnabled;
    /// <summary>
    /// Null until a status is assigned, and each SIM slot is set independently of the other.
    /// </summary>
    private SimStatus? _sim1Status;
    private SimStatus? _sim2Status;
    /// <summary>
    /// Starts at 0 on every new device.
    /// </summary>
    private int _specId;
    private bool _statusesReceived;
    private bool _supported;
    private string _supportedVersion;
    private bool _supportXimMinification;
    private TetraFeatures _tetraFeatures;
    private bool _worksFromBatteryOnly;

    protected DeviceBase()
    {
        // All firmware and hardware features start enabled until the device reports its own.
        _features = new FwHwFeatures();
        _features.EnableAll();
        _hardwareInfo = new HardwareInformation();
        _tetraFeatures = new TetraFeatures();
    }

    /// <summary>
    /// Guid.Empty until assigned, because Guid is a value type and the field has no initializer
    /// here.
    /// </summary>
    public Guid Identity
    {
        get => _identity;
        set => SetProperty(ref _identity, value);
    }

    public Guid ConfigurationIdentity
    {
        get => _configurationIdentity;
        set => SetProperty(ref _configurationIdentity, value);
    }

    public string DeviceName
    {
        get => _deviceName;
        set => SetProperty(ref _deviceName, value);
    }

    public string Port
    {
        get => _port;
        set => SetProperty(ref _port, value);
    }

    public HardwareVersion HardwareVersion
    {
        get => _hardwareVersion;
        set => SetProperty(ref _hardwareVersion, value);
    }

    public string FmType
    {
        get => _fmType;
        set => SetProperty(ref _fmType, value);
    }

    public string Imei
    {
        get => _imei;
        set => SetProperty(ref _imei, value);
    }

    public Version ConfigurationVersion
    {
        get => _configurationVersion;
        set => SetProperty(ref _configurationVersion, value);
    }

    public string FirmwareRevision
    {
        get => _firmwareRevision;
        set => SetProperty(ref _firmwareRevision, value);
    }

    public Version FirmwareVersion
    {
        get => _firmwareVersion;
        set => SetProperty(ref _firmwareVersion, value);
    }

    public string BlueFirmwareVersion
    {
        get => _blueFirmwareVersion;
        set => SetProperty(ref _blueFirmwareVersion, value);
    }

    public int ActiveSim
    {
        get => _activeSim;
        set => SetProperty(ref _activeSim, value);
    }

    public SimStatus? Sim1Status
    {
        get => _sim1Status;
        set => SetProperty(ref _sim1Status, value);
    }

    public SimStatus? Sim2Status
    {
        get => _sim2Status;
        set => SetProperty(ref _sim2Status, value);
    }

    /// <summary>
    /// Stored exactly as given: the class neither clamps nor decrements the retry count.
    /// </summary>
    public int ActiveSimPinRetryLeft
    {
        get => _activeSimPinRetryLeft;
        set => SetProperty(ref _activeSimPinRetryLeft, value);
    }

    public int ActiveSimPukRetryLeft
    {
        get => _activeSimPukRetryLeft;
        set => SetProperty(ref _activeSimPukRetryLeft, value);
    }

    public bool Supported
    {
        get => _supported;
        set => SetProperty(ref _supported, value);
    }

    public bool InfoAvailable
    {
        get => _infoAvailable;
        set => SetProperty(ref _infoAvailable, value);
    }

    public string SupportedVersion
    {
        get => _supportedVersion;
        set => SetProperty(ref _supportedVersion, value);
    }

    public ConnectionType ConnectionType
    {
        get => _connectionType;
        set => SetProperty(ref _connectionType, value);
    }

    public ConfigurationType ConfigurationType
    {
        get => _configurationType;
        // The NotSet check reads the field after SetProperty has run. It therefore fires even when
        // the value was already NotSet, so assigning NotSet again re-enables all features each
        // time.
        set
        {
            // EnableAll runs after the value is stored, so switching to NotSet turns every feature
            // back on in the current FwHwFeatures object.
            SetProperty(ref _configurationType, value);
            // It changes the flags in place and raises no change event for FwHwFeatures.
            if (_configurationType == ConfigurationType.NotSet) FwHwFeatures.EnableAll();
        }
    }

    public bool Connected
    {
        get => _connected;
        set => SetProperty(ref _connected, value);
    }

    public bool ConfigurationSecured
    {
        get => _configurationSecured;
        set => SetProperty(ref _configurationSecured, value);
    }

    public bool KeywordSupported
    {
        get => _keywordSupported;
        set => SetProperty(ref _keywordSupported, value);
    }

    public string Keyword
    {
        get => _keyword;
        set => SetProperty(ref _keyword, value);
    }

    public bool ActiveSimLockEnabled
    {
        get => _activeSimLockEnabled;
        set => SetProperty(ref _activeSimLockEnabled, value);
    }

    public bool ReadRecordsEnabled
    {
        get => _readRecordsEnabled;
        set => SetProperty(ref _readRecordsEnabled, value);
    }

    /// <summary>
    /// Assigning a new FwHwFeatures object replaces the one enabled in the constructor. The new
    /// object keeps whatever flags it arrives with until ConfigurationType is next set to NotSet.
    /// </summary>
    public FwHwFeatures FwHwFeatures
    {
        get => _features;
        set => SetProperty(ref _features, value);
    }

    public HardwareInformation HardwareInfo
    {
        get => _hardwareInfo;
        set => SetProperty(ref _hardwareInfo, value);
    }

    public bool Authorized
    {
        get => _authorized;
        set => SetProperty(ref _authorized, value);
    }

    public IKey? Key
    {
        get => _key;
        set => SetProperty(ref _key, value);
    }

    public bool AreParametersLoaded
    {
        get => _areParametersLoaded;
        set => SetProperty(ref _areParametersLoaded, value);
    }

    public int SpecId
    {
        get => _specId;
        // Protected setter: outside code changes it only through ResetSpecId or the initialize and
        // update methods.
        protected set => SetProperty(ref _specId, value);
    }

    public bool SupportXimMinification
    {
        get => _supportXimMinification;
        set => SetProperty(ref _supportXimMinification, value);
    }

    public IDeviceFeatures DeviceFeatures
    {
        get => _deviceFeatures;
        set => SetProperty(ref _deviceFeatures, value);
    }

    public bool WorksFromBatteryOnly
    {
        get => _worksFromBatteryOnly;
        set => SetProperty(ref _worksFromBatteryOnly, value);
    }

    public bool StatusesReceived
    {
        get => _statusesReceived;
        set => SetProperty(ref _statusesReceived, value);
    }

    /// <summary>
    /// Backed by a field named for firmware updating; both refer to the same flag.
    /// </summary>
    public bool IsRestarting
    {
        get => _isFirmwareUpdating;
        set => SetProperty(ref _isFirmwareUpdating, value);
    }
    
    /// <summary>
    /// Computed from two other properties and raises no change event of its own when either of them
    /// changes.
    /// </summary>
    public bool SupportsLvcanFileUpload => LvcanIsPresent && TetraFeatures.HasFeature(TetraFeatureBits.SupportsVehicleMakeModelYear);
    
    /// <summary>
    /// Created in the constructor, so SupportsLvcanFileUpload has an object to query before the
    /// device reports its features.
    /// </summary>
    public TetraFeatures TetraFeatures
    {
        get => _tetraFeatures;
        set=>SetProperty(ref _tetraFeatures, value);
    }

    public bool LvcanIsPresent
    {
        get => _lvCanIsPresent;
        set => SetProperty(ref _lvCanIsPresent, value);
    }

    public string ChipId
    {
        get => _chipId;
        set => SetProperty(ref _chipId, value);
    }
}
