/*
 * Keeps a fixed table that gives, for each advanced command id, the response id to expect and the
 * conditions under which a device may be sent that command. The constructor fills a dictionary
 * once. Response looks up the command, compares the device's reported protocol version with the
 * entry's minimum, and checks the device's feature flags only when that version is too low. A
 * lookup gives null both for a command missing from the table and for one the device is not
 * allowed, so callers cannot tell these two cases apart from the result. Entries are readonly
 * structs, and nothing changes the table after construction.
 */
using System;
using System.Collections.Generic;
using FMB.Core.Conventions;

namespace FMB.Core.Communication.Commands.AdvancedCommands;

/// <summary>
/// Maps each command to its reply, the lowest protocol version that always allows it, and the
/// features that allow it on older versions.
/// </summary>
internal sealed class ProtocolCommands
{
    /// <summary>
    /// Keyed by command id, so each id has at most one entry. It is written only in the constructor
    /// and read only through TryGetValue in Response.
    /// </summary>
    private readonly Dictionary<Helpers.Enums.AdvancedCommand.CommandId, Command> _commands;

    /// <summary>
    /// Each instance builds its own table; there is no static cache, so every new ProtocolCommands
    /// repeats this work. The order of entries does not matter, because lookups go by key only.
    /// </summary>
    public ProtocolCommands()
    {
        // Version 0.0 entries pass the version check for any non-null reported version; 0.1
        // entries pass only from 0.1 upwards.
        var defaultVersion = new Version(0, 0);
        // All entries share these two Version objects. System.Version cannot be changed after it
        // is built, so the shared instances cannot drift apart. Only entries that use
        // extendedVersion can depend on their features for a device that reports 0.0.
        var extendedVersion = new Version(0, 1);

        // The collection initializer calls Add for each entry, so listing a command id twice makes
        // this constructor throw an ArgumentException instead of replacing the earlier entry. The
        // region names are only labels: CanAutoScanEnabled appears in two regions, and its second
        // entry uses defaultVersion. For defaultVersion entries that carry a feature
        // (CheckTsmConnection, the three ICCID commands, DtcCommand, ScanCan), the feature is
        // consulted only when the reported version is null, because any real version meets 0.0.
        // For example, Response(ScanCan, null, CanAutoScanEnabled) fails the version test and then
        // matches on the shared flag, giving ScanResponse.
        _commands = new Dictionary<Helpers.Enums.AdvancedCommand.CommandId, Command>
        {
            { Helpers.Enums.AdvancedCommand.CommandId.GetStatusData, new Command(Helpers.Enums.AdvancedCommand.ResponseId.StatusData, defaultVersion, StatusProtocolFeatures.None) },

            { Helpers.Enums.AdvancedCommand.CommandId.ResetSentDataSync, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ResetSentDataAck, defaultVersion, StatusProtocolFeatures.None) },
            { Helpers.Enums.AdvancedCommand.CommandId.ResetReceivedDataSync, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ResetReceivedDataAck, defaultVersion, StatusProtocolFeatures.None) },
            { Helpers.Enums.AdvancedCommand.CommandId.ResetSentSmsSync, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ResetSentSmsAck, defaultVersion, StatusProtocolFeatures.None) },
            { Helpers.Enums.AdvancedCommand.CommandId.ResetReceivedSmsSync, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ResetReceivedSmsAck, defaultVersion, StatusProtocolFeatures.None) },
            { Helpers.Enums.AdvancedCommand.CommandId.FormatFileSystem, new Command(Helpers.Enums.AdvancedCommand.ResponseId.FormatSdAck, defaultVersion, StatusProtocolFeatures.None) },

            { Helpers.Enums.AdvancedCommand.CommandId.SetDigitalDout, new Command(Helpers.Enums.AdvancedCommand.ResponseId.Ack, defaultVersion, StatusProtocolFeatures.None) },

            { Helpers.Enums.AdvancedCommand.CommandId.ResetFmZero1, new Command(Helpers.Enums.AdvancedCommand.ResponseId.Ack, defaultVersion, StatusProtocolFeatures.None) },

            { Helpers.Enums.AdvancedCommand.CommandId.ResetFmZero2, new Command(Helpers.Enums.AdvancedCommand.ResponseId.Ack, defaultVersion, StatusProtocolFeatures.None) },

            { Helpers.Enums.AdvancedCommand.CommandId.ResetFmZero3, new Command(Helpers.Enums.AdvancedCommand.ResponseId.Ack, defaultVersion, StatusProtocolFeatures.None) },

            { Helpers.Enums.AdvancedCommand.CommandId.LLSRequestFuelIdsAndValues, new Command(Helpers.Enums.AdvancedCommand.ResponseId.LlsFuelIds, defaultVersion, StatusProtocolFeatures.None) },

            #region StatusProtocolFeature.CheckTsmConnectionEnabled

            { Helpers.Enums.AdvancedCommand.CommandId.CheckTsmConnection, new Command(Helpers.Enums.AdvancedCommand.ResponseId.CheckTsmConnectionAck, defaultVersion, StatusProtocolFeatures.CheckTsmConnectionEnabled) },

            #endregion

            #region StatusProtocolFeature.StatusProtocol10Commands

            { Helpers.Enums.AdvancedCommand.CommandId.GetDeviceInfo, new Command(Helpers.Enums.AdvancedCommand.ResponseId.DeviceInfoResponse, extendedVersion, StatusProtocolFeatures.StatusProtocol10Commands) },

            { Helpers.Enums.AdvancedCommand.CommandId.GetGnssInfo, new Command(Helpers.Enums.AdvancedCommand.ResponseId.GnssInfoResponse, extendedVersion, StatusProtocolFeatures.StatusProtocol10Commands) },

            { Helpers.Enums.AdvancedCommand.CommandId.GetGsmInfo, new Command(Helpers.Enums.AdvancedCommand.ResponseId.GsmInfoResponse, extendedVersion, StatusProtocolFeatures.StatusProtocol10Commands) },

            { Helpers.Enums.AdvancedCommand.CommandId.GetIoInfo, new Command(Helpers.Enums.AdvancedCommand.ResponseId.IoInfoResponse, extendedVersion, StatusProtocolFeatures.StatusProtocol10Commands) },

            { Helpers.Enums.AdvancedCommand.CommandId.GetObdInfo, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ObdInfo, extendedVersion, StatusProtocolFeatures.StatusProtocol10Commands) },

            { Helpers.Enums.AdvancedCommand.CommandId.GetLvCanInfo, new Command(Helpers.Enums.AdvancedCommand.ResponseId.LvcanInfo, extendedVersion, StatusProtocolFeatures.StatusProtocol10Commands) },

            #endregion

            #region StatusProtocolFeature.BleScanEnabled

            { Helpers.Enums.AdvancedCommand.CommandId.ScanBtBleDevices, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ScanBtBleDevicesResponse, extendedVersion, StatusProtocolFeatures.BleScanEnabled) },

            { Helpers.Enums.AdvancedCommand.CommandId.ConnectToBtBleDevice, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ConnectToBtBleDevice, extendedVersion, StatusProtocolFeatures.BleScanEnabled) },

            #endregion

            #region StatusProtocolFeature.Maintenance

            { Helpers.Enums.AdvancedCommand.CommandId.StartReadAcc, new Command(Helpers.Enums.AdvancedCommand.ResponseId.StartReadAcc, extendedVersion, StatusProtocolFeatures.Maintenance) },

            { Helpers.Enums.AdvancedCommand.CommandId.StopReadAcc, new Command(Helpers.Enums.AdvancedCommand.ResponseId.StopReadAcc, extendedVersion, StatusProtocolFeatures.Maintenance) },

            { Helpers.Enums.AdvancedCommand.CommandId.GetAccResult, new Command(Helpers.Enums.AdvancedCommand.ResponseId.GetAccResult, extendedVersion, StatusProtocolFeatures.Maintenance) },

            { Helpers.Enums.AdvancedCommand.CommandId.ToggleDout, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ToggleDout, extendedVersion, StatusProtocolFeatures.Maintenance) },

            { Helpers.Enums.AdvancedCommand.CommandId.FileManagementRequest, new Command(Helpers.Enums.AdvancedCommand.ResponseId.FileManagementRequestResponse, extendedVersion, StatusProtocolFeatures.Maintenance | StatusProtocolFeatures.Mqtt) },

            { Helpers.Enums.AdvancedCommand.CommandId.FileDataStart, new Command(Helpers.Enums.AdvancedCommand.ResponseId.FileDataAckNack, extendedVersion, StatusProtocolFeatures.Maintenance | StatusProtocolFeatures.Mqtt) },

            { Helpers.Enums.AdvancedCommand.CommandId.FileData, new Command(Helpers.Enums.AdvancedCommand.ResponseId.FileDataAckNack, extendedVersion, StatusProtocolFeatures.Maintenance | StatusProtocolFeatures.Mqtt) },

            { Helpers.Enums.AdvancedCommand.CommandId.FileDownloadAck, new Command(Helpers.Enums.AdvancedCommand.ResponseId.FileDownloadChunk, extendedVersion, StatusProtocolFeatures.Maintenance | StatusProtocolFeatures.Mqtt) },

            #endregion

            #region StatusProtocolFeature.DallasTemperatureSensors

            { Helpers.Enums.AdvancedCommand.CommandId.GetDallasTemperatureIds, new Command(Helpers.Enums.AdvancedCommand.ResponseId.DallasTemperatureIds, extendedVersion, StatusProtocolFeatures.DallasTemperatureSensors) },

            #endregion

            #region StatusProtocolFeature.LogInList

            { Helpers.Enums.AdvancedCommand.CommandId.GetLogInListIds, new Command(Helpers.Enums.AdvancedCommand.ResponseId.LoginListIds, extendedVersion, StatusProtocolFeatures.LogInList) },

            #endregion

            #region StatusProtocolFeature.FmsCommands

            { Helpers.Enums.AdvancedCommand.CommandId.GetFmsInfo, new Command(Helpers.Enums.AdvancedCommand.ResponseId.FmsInfo, extendedVersion, StatusProtocolFeatures.FmsCommands) },

            { Helpers.Enums.AdvancedCommand.CommandId.GetManualCanInfo, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ManualCanInfo, extendedVersion, StatusProtocolFeatures.FmsCommands) },

            { Helpers.Enums.AdvancedCommand.CommandId.GetTachographInfo, new Command(Helpers.Enums.AdvancedCommand.ResponseId.TachographInfo, extendedVersion, StatusProtocolFeatures.FmsCommands) },

            #endregion

            #region StatusProtocolFeature.ExtendedStatusData

            { Helpers.Enums.AdvancedCommand.CommandId.GetExtendedStatusData, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ExtendedStatusData, extendedVersion, StatusProtocolFeatures.ExtendedStatusData) },

            #endregion

            #region StatusProtocolFeature.CanAutoScanEnabled

            { Helpers.Enums.AdvancedCommand.CommandId.GetLvCanProgramNumbers, new Command(Helpers.Enums.AdvancedCommand.ResponseId.LvCanProgramNumbers, extendedVersion, StatusProtocolFeatures.CanAutoScanEnabled) },

            #endregion

            #region StatusProtocolFeature.Tst100LockFunctionality

            { Helpers.Enums.AdvancedCommand.CommandId.ConnectToLock, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ConnectToLock, extendedVersion, StatusProtocolFeatures.Tst100LockFunctionality) },

            { Helpers.Enums.AdvancedCommand.CommandId.UpdateLockStatus, new Command(Helpers.Enums.AdvancedCommand.ResponseId.UpdateLockStatus, extendedVersion, StatusProtocolFeatures.Tst100LockFunctionality) },

            { Helpers.Enums.AdvancedCommand.CommandId.UnlockLock, new Command(Helpers.Enums.AdvancedCommand.ResponseId.UnlockLock, extendedVersion, StatusProtocolFeatures.Tst100LockFunctionality) },

            { Helpers.Enums.AdvancedCommand.CommandId.LockPasswordChange, new Command(Helpers.Enums.AdvancedCommand.ResponseId.LockPasswordChange, extendedVersion, StatusProtocolFeatures.Tst100LockFunctionality) },

            #endregion

            #region StatusProtocolFeature.ResetSpecId

            { Helpers.Enums.AdvancedCommand.CommandId.ResetSpecId, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ResetSpecId, extendedVersion, StatusProtocolFeatures.ResetSpecId) },

            #endregion

            #region StatusProtocolFeature.IccidBindingSupported

            { Helpers.Enums.AdvancedCommand.CommandId.GetIccidBindStatus, new Command(Helpers.Enums.AdvancedCommand.ResponseId.GetIccidBindStatus, defaultVersion, StatusProtocolFeatures.IccidBindingSupported) },

            { Helpers.Enums.AdvancedCommand.CommandId.IccidBind, new Command(Helpers.Enums.AdvancedCommand.ResponseId.BindIccid, defaultVersion, StatusProtocolFeatures.IccidBindingSupported) },

            { Helpers.Enums.AdvancedCommand.CommandId.IccidUnlock, new Command(Helpers.Enums.AdvancedCommand.ResponseId.UnlockIccid, defaultVersion, StatusProtocolFeatures.IccidBindingSupported) },

            #endregion

            #region StatusProtocolFeature.None

            { Helpers.Enums.AdvancedCommand.CommandId.GetSingleParameterData, new Command(Helpers.Enums.AdvancedCommand.ResponseId.GetSingleParameterDataAck, defaultVersion, StatusProtocolFeatures.None) },

            #endregion

            #region StatusProtocolFeature.DTCSupported

            { Helpers.Enums.AdvancedCommand.CommandId.DtcCommand, new Command(Helpers.Enums.AdvancedCommand.ResponseId.DtcResponse, defaultVersion, StatusProtocolFeatures.DTCsupported) },

            #endregion

            #region StatusProtocolFeature.CanAutoScanEnabled

            { Helpers.Enums.AdvancedCommand.CommandId.ScanCan, new Command(Helpers.Enums.AdvancedCommand.ResponseId.ScanResponse, defaultVersion, StatusProtocolFeatures.CanAutoScanEnabled) }

            #endregion
        };
    }

    /// <summary>
    /// Unknown commands give null, which the factory turns into an empty result.
    /// </summary>
    public Helpers.Enums.AdvancedCommand.ResponseId? Response(Helpers.Enums.AdvancedCommand.CommandId id, Version version,
        StatusProtocolFeatures features)
    {
        // A missing id returns before any version or feature check. A CommandId value with no
        // entry here is therefore refused for every device, whatever it reports. Example: a device
        // reporting 0.1 gets DeviceInfoResponse for GetDeviceInfo from the version test alone,
        // whatever its features. The same device reporting 0.0 with only Maintenance fails the
        // version test for StartReadAcc (0.1 is not <= 0.0) but passes the feature test, because
        // its features equal the entry's, so it still gets the StartReadAcc response.
        if (!_commands.TryGetValue(id, out var command))
            return null;

        // A version at or above the entry's minimum is enough on its own; features are consulted
        // only below it. A null version makes this comparison false.
        if (command.Version <= version)
            return command.Response;

        // Any shared feature bit is enough, e.g. FileData needs Maintenance or Mqtt, not both. The
        // equality test lets entries with no features (None) match when the device also reports
        // None.
        return (command.Features & features) != 0 || command.Features == features
            ? command.Response
            : null;
    }

    /// <summary>
    /// Readonly value type; entries are only looked up, never changed after construction.
    /// </summary>
    private readonly struct Command
    {
        /// <summary>
        /// Several commands share a response id. Ack is used by SetDigitalDout and the three
        /// ResetFmZero entries, and FileDataAckNack by FileDataStart and FileData. The table
        /// therefore cannot be inverted to find the command from a reply.
        /// </summary>
        public readonly Helpers.Enums.AdvancedCommand.ResponseId Response;

        /// <summary>
        /// This is the lowest version that allows the command without regard to features, and
        /// Response compares it with &lt;=. Each entry gets one of the two Version instances
        /// created in the constructor, so none is null.
        /// </summary>
        public readonly Version Version;

        /// <summary>
        /// Consulted only when the reported version is below Version. It can hold several flags
        /// joined with |, as the file-transfer entries do by combining Maintenance and Mqtt.
        /// </summary>
        public readonly StatusProtocolFeatures Features;

        /// <summary>
        /// Stores its arguments unchanged and checks none of them. The ProtocolCommands constructor
        /// is its only caller, and each entry is built there once.
        /// </summary>
        public Command(Helpers.Enums.AdvancedCommand.ResponseId response, Version version, StatusProtocolFeatures features)
        {
            Response = response;
            Version = version;
            Features = features;
        }
    }
}
