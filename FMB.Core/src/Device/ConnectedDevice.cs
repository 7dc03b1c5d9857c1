/*
 * Keeps a snapshot of a device found on a port, built from the DeviceInfo it reported and from the
 * stored configuration version matched to it, if any. Create fills every field from both sources
 * and gives the snapshot a fresh Identity. UpdateDeviceInfo later refreshes only the
 * device-reported fields, and UpdateConfiguration only the configuration-derived ones, so either
 * can run without disturbing the other group. Port, DeviceName, ConnectionType and Identity are
 * not touched by the update methods.
 */
using System;
using Configurator.Shared.Functional;
using FMB.Core.Communication.DeviceExceptionalFeatures;
using FMB.Core.Helpers;
using FMB.Core.Helpers.Enums;
using SerialPortWrapper;
using Configuration.Generator;
using Configuration.Generator.Spec;
using FMB.Core.Communication;

namespace FMB.Core.Device;

public class ConnectedDevice : DeviceBase
{
    /// <summary>
    /// Create does not check InfoAvailable, so a device that reported no info still yields a
    /// snapshot, with that flag copied as false. With a null supportedConfiguration, Supported is
    /// false, SupportedVersion and FmType are empty, Key is null and ConfigurationIdentity is
    /// Guid.Empty. These are the same values UpdateConfiguration(null) sets.
    /// </summary>
    public static ConnectedDevice Create(string portName, 
        ConnectionType connectionType, 
        DeviceInfo deviceInfo, 
        ExistingConfigurationVersion? supportedConfiguration)
    {
        var device = new ConnectedDevice
        {
            Port = portName,
            DeviceName = portName,
            HardwareVersion = new HardwareVersion(deviceInfo.HwVersion),
            FirmwareVersion = deviceInfo.FirmwareVersion,
            FirmwareRevision = deviceInfo.FirmwareRevision,
            ConfigurationVersion = deviceInfo.ConfigurationVersion,
            Imei = deviceInfo.Imei,
            ActiveSim = deviceInfo.ActiveSim,
            Sim1Status = deviceInfo.Sim1Status.ToSimStatus(),
            Sim2Status = deviceInfo.Sim2Status.ToSimStatus(),
            ActiveSimPinRetryLeft = deviceInfo.ActiveSimPinRetryLeft,
            ActiveSimPukRetryLeft = deviceInfo.ActiveSimPukRetryLeft,
            InfoAvailable = deviceInfo.InfoAvailable,
            Supported = supportedConfiguration is not null,
            SupportedVersion = supportedConfiguration is not null ? supportedConfiguration.SoftwareVersion : string.Empty,
            FmType = supportedConfiguration is not null ? supportedConfiguration.FmType : string.Empty,
            ConnectionType = connectionType,
            KeywordSupported = deviceInfo.KeywordSupported,
            ActiveSimLockEnabled = deviceInfo.ActiveSimLockEnabled,
            ReadRecordsEnabled = deviceInfo.ReadRecordsEnabled,
            FwHwFeatures = deviceInfo.FwHwFeatures,
            HardwareInfo = deviceInfo.HardwareInformation,
            Authorized = deviceInfo.Authorized,
            Key = supportedConfiguration?.Key,
            ConfigurationIdentity = supportedConfiguration?.Identity ?? Guid.Empty,
            Identity = Guid.NewGuid(),
            SpecId = deviceInfo.SpecId,
            SupportXimMinification = deviceInfo.SupportXimMinification,
            DeviceFeatures = DeviceFeaturesFactory.Create(deviceInfo),
            BlueFirmwareVersion = deviceInfo.BlueFirmwareVersion,
            LvcanIsPresent = deviceInfo.LvcanIsPresent,
            TetraFeatures = deviceInfo.TetraFeatures,
            ChipId = deviceInfo.ChipId
        };
        return device;
    }

    /// <summary>
    /// Refreshes the device-reported fields from a new reply and leaves the configuration-derived
    /// fields alone.
    /// </summary>
    public Result UpdateDeviceInfo(DeviceInfo newDeviceInfo)
    {
        // An unavailable reply fails before any assignment, so the previous snapshot stays whole
        // and InfoAvailable itself is never changed here.
        if (!newDeviceInfo.InfoAvailable) return Result.Fail("No info");

        HardwareVersion = new HardwareVersion(newDeviceInfo.HwVersion);
        Imei = newDeviceInfo.Imei;
        ConfigurationVersion = newDeviceInfo.ConfigurationVersion;
        FirmwareVersion = newDeviceInfo.FirmwareVersion;
        FirmwareRevision = newDeviceInfo.FirmwareRevision;
        ActiveSim = newDeviceInfo.ActiveSim;
        Sim1Status = newDeviceInfo.Sim1Status.ToSimStatus();
        Sim2Status = newDeviceInfo.Sim2Status.ToSimStatus();
        ActiveSimPinRetryLeft = newDeviceInfo.ActiveSimPinRetryLeft;
        ActiveSimPukRetryLeft = newDeviceInfo.ActiveSimPukRetryLeft;
        KeywordSupported = newDeviceInfo.KeywordSupported;
        Authorized = newDeviceInfo.Authorized;
        ActiveSimLockEnabled = newDeviceInfo.ActiveSimLockEnabled;
        ReadRecordsEnabled = newDeviceInfo.ReadRecordsEnabled;
        FwHwFeatures = newDeviceInfo.FwHwFeatures;
        HardwareInfo = newDeviceInfo.HardwareInformation;
        SpecId = newDeviceInfo.SpecId;
        SupportXimMinification = newDeviceInfo.SupportXimMinification;
        DeviceFeatures = DeviceFeaturesFactory.Create(newDeviceInfo);
        BlueFirmwareVersion = newDeviceInfo.BlueFirmwareVersion;
        LvcanIsPresent = newDeviceInfo.LvcanIsPresent;
        TetraFeatures = newDeviceInfo.TetraFeatures;
        ChipId = newDeviceInfo.ChipId;

        return Result.Ok();
    }

    /// <summary>
    /// Always returns Ok. A null argument marks the device unsupported and clears the
    /// configuration-derived fields to the same defaults Create uses.
    /// </summary>
    public Result UpdateConfiguration(ExistingConfigurationVersion? supportedConfiguration)
    {
        if (supportedConfiguration is not null)
        {
            Supported = true;
            SupportedVersion = supportedConfiguration.SoftwareVersion;
            FmType = supportedConfiguration.FmType;
            ConfigurationIdentity = supportedConfiguration.Identity;
            Key = supportedConfiguration.Key;
        }
        else
        {
            Supported = false;
            SupportedVersion = string.Empty;
            FmType = string.Empty;
            ConfigurationIdentity = Guid.Empty;
            Key = null;
        }

        return Result.Ok();
    }
    
    /// <summary>
    /// Clears only Key and SpecId; Supported, SupportedVersion and ConfigurationIdentity keep their
    /// values.
    /// </summary>
    public void ResetSpecId()
    {
        Key = null;
        SpecId = 0;
    }
}
