/*
 * Holds the state of one device session and raises property-change notifications through
 * SetProperty for its own fields. It is filled either from a connected device by InitializeOnline
 * or from a stored configuration by InitializeOffline. Both set Initialized to true, reset the
 * protocol version to 0.0 and set the status protocol features to None. UpdateProtocolVersion then
 * replaces the version from two raw bytes, and the SetConfigurationType methods record which mode
 * is active.
 */
using System;
using FMB.Core.Conventions;
using FMB.Core.Helpers.Enums;
using Configuration.Generator;

namespace FMB.Core.Device;

public class CurrentDevice : DeviceBase
{
    private IccidBindStatus _iccidBindStatus;
    private bool _initialized;
    private Version _protocolVersion;
    private StatusProtocolFeatures _statusProtocolFeatures;

    public bool Initialized
    {
        get => _initialized;
        set => SetProperty(ref _initialized, value);
    }

    public Version ProtocolVersion
    {
        get => _protocolVersion;
        set => SetProperty(ref _protocolVersion, value);
    }

    public StatusProtocolFeatures StatusProtocolFeatures
    {
        get => _statusProtocolFeatures;
        set => SetProperty(ref _statusProtocolFeatures, value);
    }

    public IccidBindStatus IccidBindStatus
    {
        get => _iccidBindStatus;
        set => SetProperty(ref _iccidBindStatus, value);
    }

    /// <summary>
    /// When the value is already Online, this raises the ConfigurationType notification directly,
    /// so a repeated call still produces one. The two sibling methods below follow the same
    /// pattern.
    /// </summary>
    public void SetConfigurationTypeOnline()
    {
        if (ConfigurationType == ConfigurationType.Online)
            OnPropertyChanged(nameof(ConfigurationType));
        else
            ConfigurationType = ConfigurationType.Online;
    }

    public void SetConfigurationTypeOffline()
    {
        if (ConfigurationType == ConfigurationType.Offline)
            OnPropertyChanged(nameof(ConfigurationType));
        else
            ConfigurationType = ConfigurationType.Offline;
    }

    public void SetConfigurationTypeNotSet()
    {
        if (ConfigurationType == ConfigurationType.NotSet)
            OnPropertyChanged(nameof(ConfigurationType));
        else
            ConfigurationType = ConfigurationType.NotSet;
    }

    /// <summary>
    /// Copies the connected snapshot's fields, Identity included. Session-only state (protocol
    /// version, status features, StatusesReceived, ICCID bind status) is reset rather than copied.
    /// </summary>
    public void InitializeOnline(ConnectedDevice device)
    {
        Identity = device.Identity;
        DeviceName = device.DeviceName;
        Port = device.Port;
        HardwareVersion = device.HardwareVersion;
        FmType = device.FmType;
        Imei = device.Imei;
        ConfigurationVersion = device.ConfigurationVersion;
        FirmwareVersion = device.FirmwareVersion;
        FirmwareRevision = device.FirmwareRevision;
        ActiveSim = device.ActiveSim;
        Sim1Status = device.Sim1Status;
        Sim2Status = device.Sim2Status;
        ActiveSimPinRetryLeft = device.ActiveSimPinRetryLeft;
        ActiveSimPukRetryLeft = device.ActiveSimPukRetryLeft;
        Supported = device.Supported;
        InfoAvailable = device.InfoAvailable;
        SupportedVersion = device.SupportedVersion;
        ConnectionType = device.ConnectionType;
        ConfigurationSecured = device.ConfigurationSecured;
        KeywordSupported = device.KeywordSupported;
        Keyword = device.Keyword;
        ActiveSimLockEnabled = device.ActiveSimLockEnabled;
        ReadRecordsEnabled = device.ReadRecordsEnabled;
        FwHwFeatures = device.FwHwFeatures;
        Authorized = device.Authorized;
        Key = device.Key;
        ConfigurationIdentity = device.ConfigurationIdentity;
        // Reset to 0.0, the same value UpdateProtocolVersion falls back to on bad input.
        ProtocolVersion = new Version(0, 0);
        StatusProtocolFeatures = StatusProtocolFeatures.None;
        HardwareInfo = device.HardwareInfo;
        Initialized = true;
        SupportXimMinification = device.SupportXimMinification;
        DeviceFeatures = device.DeviceFeatures;
        SpecId = device.SpecId;
        StatusesReceived = false;
        IccidBindStatus = IccidBindStatus.Reading;
        BlueFirmwareVersion = device.BlueFirmwareVersion;
        LvcanIsPresent = device.LvcanIsPresent;
        TetraFeatures = device.TetraFeatures;
        ChipId = device.ChipId;
    }

    /// <summary>
    /// Sets up a session from a stored configuration with no device attached. Identity fields come
    /// from the configuration, device-reported fields are emptied or cleared, and SpecId falls back
    /// to 0 when the configuration has no Key. Fields not assigned here, such as FirmwareVersion,
    /// ConnectionType or ChipId, keep whatever the instance held before.
    /// </summary>
    public void InitializeOffline(ExistingConfigurationVersion configuration)
    {
        Identity = configuration.Identity;
        DeviceName = string.Empty;
        Port = string.Empty;
        HardwareVersion = configuration.HardwareVersion;
        FmType = configuration.FmType;
        Imei = string.Empty;
        // SoftwareVersion must parse as a Version, such as "3.27.7". Otherwise new Version(string)
        // throws, and initialization stops with only the earlier fields set.
        ConfigurationVersion = new Version(configuration.SoftwareVersion);
        ActiveSim = 1;
        Sim1Status = null;
        Sim2Status = null;
        ActiveSimPinRetryLeft = 0;
        Supported = true;
        InfoAvailable = true;
        SupportedVersion = configuration.SoftwareVersion;
        ConfigurationSecured = false;
        KeywordSupported = false;
        ActiveSimLockEnabled = false;
        ReadRecordsEnabled = false;
        Authorized = false;
        Key = configuration.Key;
        ConfigurationIdentity = configuration.Identity;
        ProtocolVersion = new Version(0, 0);
        StatusProtocolFeatures = StatusProtocolFeatures.None;
        Initialized = true;
        SupportXimMinification = false;
        // Offline sessions get a fixed OfflineFeatures object instead of one derived from device
        // info.
        DeviceFeatures = new Communication.DeviceExceptionalFeatures.OfflineFeatures();
        SpecId = configuration.Key?.SpecId ?? 0;
        TetraFeatures = new TetraFeatures();
    }

    /// <summary>
    /// Reads the major and minor numbers from the first two bytes; for example, {3, 1} gives 3.1. A
    /// null array, or one shorter than two bytes, throws inside the try and falls back to 0.0.
    /// Bytes past the second are ignored.
    /// </summary>
    public void UpdateProtocolVersion(byte[] bytes)
    {
        try
        {
            ProtocolVersion = new Version(bytes[0], bytes[1]);
        }
        catch
        {
            ProtocolVersion = new Version(0, 0);
        }
    }
}
