/*
 * Routes every device job of the program through one stored connection manager, which exists only
 * between a successful connect and a disconnect. Most public methods are one-line wrappers.
 * Connected checks for that manager and hands it the job, Advanced and Statuses add advanced
 * commands and status parsing on top, and OnPort runs a job on another port with a temporary
 * manager. Connecting stores the manager first and may then read statuses. The statuses write
 * protocol version, features and Tetra features into the shared CurrentDevice and push them back
 * into the manager. Jobs that cover many files stop at the first failure and return it.
 */
using System.Globalization;
using System.Text;
using Configurator.Shared.Functional;
using FMB.Core.Communication;
using FMB.Core.Communication.Commands;
using FMB.Core.Communication.Commands.KeywordCommands;
using FMB.Core.Communication.ConnectionManagers;
using FMB.Core.Communication.Interfaces;
using FMB.Core.Communication.Models;
using FMB.Core.Communication.Models.FileManagement;
using FMB.Core.Communication.ResponseHandlers;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Conventions;
using FMB.Core.DeviceDataExport;
using FMB.Core.Device;
using FMB.Core.Factory;
using FMB.Core.Helpers.Enums;
using FMB.Portation;
using Jalterex.Firmware;
using NLog;
using SerialPortWrapper;
using CommandId = FMB.Core.Helpers.Enums.AdvancedCommand.CommandId;
using ConfigurationDescription = Configuration.Generator.Shared.XmlModels.Configuration;

namespace FMB.Core;

/// <summary>
/// The program's one way to the device: every job goes through here to the connection manager of
/// the connected device. A port can be probed without connecting to it.
/// </summary>
public class CommandExecutor : ICommunication
{
    /// <summary>
    /// Milliseconds allowed for storing a configuration when no device features are known, or when
    /// they give no USB store timeout.
    /// </summary>
    private const int DefaultStoreTimeout = 15000;
    private const string NotConnected = "No device is connected";
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    private readonly CurrentDevice _currentDevice;
    private readonly ILogInListResponseHandler _logInListResponseHandler;
    /// <summary>
    /// Null means no device is connected. It is set only after a successful connect and cleared at
    /// the start of a disconnect, and every Connected call fails with NotConnected while it is
    /// null.
    /// </summary>
    private IConnectionManager? _connectionManager;

    public CommandExecutor(CurrentDevice currentDevice, ILogInListResponseHandler logInListResponseHandler)
    {
        _currentDevice = currentDevice;
        _logInListResponseHandler = logInListResponseHandler;
    }

    /// <summary>
    /// Makes the link that reaches a device over the given kind of connection.
    /// </summary>
    public Func<ConnectionType, ILink> CreateLink { get; set; } =
        connectionType => connectionType == ConnectionType.BluetoothSpp ? new BlueToothLink() : new SerialPortLink();

    /// <summary>
    /// Connects to the port, reads the device's info and leaves the device again.
    /// </summary>
    public async Task<Result<DeviceInfo>> OnGetDeviceInfoFromPort(string port, ConnectionType connectionType, CancellationToken cancellationToken)
    {
        // A fresh manager that is never stored, so the current connection, if any, stays as it is.
        var manager = CreateConnectionManager(connectionType);
        var info = await manager.Connect(port, cancellationToken).ConfigureAwait(false);
        // On failure, Connect has already closed the link itself, so only a successful connection
        // needs leaving. The disconnect result is not checked, and the info read while connected
        // is what gets returned.
        if (info.IsSuccess)
        {
            await manager.Disconnect(cancellationToken).ConfigureAwait(false);
        }

        return info;
    }

    /// <summary>
    /// Connects to the current device's port. Unless told otherwise, reads its statuses once so
    /// that the advanced commands its protocol supports become available.
    /// </summary>
    public async Task<Result> OnConnectAsyncCommand(CancellationToken cancellationToken, bool ignoreInitialization = default)
    {
        var manager = CreateConnectionManager(_currentDevice.ConnectionType);
        var info = await manager.Connect(_currentDevice.Port, cancellationToken).ConfigureAwait(false);
        if (info.IsFailure)
        {
            return info;
        }

        // The manager is stored before the statuses are read, because OnGetInternalStatus reaches
        // the device through Connected and would otherwise fail with NotConnected.
        _connectionManager = manager;
        // Null features count as no status support. A failed status read is only logged: the
        // connection still counts as made, and CurrentDevice keeps whatever protocol version and
        // features it had.
        if (!ignoreInitialization && _currentDevice.DeviceFeatures?.Statuses() == true)
        {
            var statuses = await OnGetInternalStatus(cancellationToken).ConfigureAwait(false);
            if (statuses.IsFailure)
            {
                Log.Warn($"Statuses were not read: {statuses.Error}");
            }
        }

        return Result.Ok();
    }

    public async Task<Result> OnDisconnectAsyncCommand(CancellationToken cancellationToken)
    {
        // The field is cleared before awaiting, so jobs started during the disconnect already see
        // no device. A second call finds null and returns Ok without touching any link.
        var manager = _connectionManager;
        _connectionManager = null;
        return manager == null ? Result.Ok() : await manager.Disconnect(cancellationToken).ConfigureAwait(false);
    }

    public Task<Result<DeviceInfo>> OnGetDeviceInfo(CancellationToken cancellationToken) =>
        Connected(manager => manager.GetDeviceInfo(cancellationToken));

    /// <summary>
    /// Always fails without touching the device, whether one is connected or not.
    /// </summary>
    public Task<Result> UnlockSimCardCommand(string lockCode, CancellationToken cancellation) =>
        Task.FromResult(Result.Fail("The device protocol of this program has no SIM unlock command"));

    public Task<Result<List<ResponseValue>>> OnReadConfigurationAsyncCommand(CancellationToken cancellationToken) =>
        Connected(manager => manager.ReadConfiguration(cancellationToken));

    /// <summary>
    /// The timeout is the USB entry of the device's store timeouts. For example, with no device
    /// features, or with features that lack a USB entry, 15000 ms is passed to the manager.
    /// </summary>
    public Task<Result> OnStoreConfigurationAsyncCommand(Dictionary<int, object> trackItems, CancellationToken cancellationToken) =>
        Connected(manager => manager.StoreConfiguration(trackItems,
            _currentDevice.DeviceFeatures?.StoreConfigurationTimeouts().GetValueOrDefault(LinkType.Usb, DefaultStoreTimeout) ?? DefaultStoreTimeout,
            cancellationToken));

    /// <summary>
    /// Saves the current parameter values with the configuration's version, hardware version and
    /// spec id: XML for a ".config" file, semicolon-separated for any other.
    /// </summary>
    public Task<Result> OnStoreConfigurationToFileAsyncCommand(Result<ConfigurationDescription> configurationResult, string filePath,
        CancellationToken cancellationToken)
    {
        // Needs no connection, since the values come from the PropertyVault, not from the device;
        // a failed configuration result stops before any file is touched.
        if (configurationResult.IsFailure)
        {
            return Task.FromResult(Result.Fail(configurationResult.Error));
        }

        var configuration = configurationResult.Value;
        var portation = new ConfigurationPortation
        {
            Version = configuration.Version,
            HwVersion = configuration.HwVersion,
            SpecId = configuration.SpecId
        };
        // Values are ordered by parameter id and converted with the invariant culture, so a value
        // of 1.5 is saved as "1.5" whatever the machine's locale.
        foreach (var (id, value) in PropertyVault.Default.GetCurrentValues().Value.OrderBy(x => x.Key))
        {
            portation.ConfigurationPortationItems.Add(new ConfigurationPortationItem
            {
                Id = id,
                Value = Convert.ToString(value, CultureInfo.InvariantCulture)
            });
        }

        // The extension is compared ordinally and so case-sensitively: "a.config" is written as
        // XML, while "a.CONFIG" or "a.csv" are written semicolon-separated.
        return Task.FromResult(string.Equals(Path.GetExtension(filePath), ".config", StringComparison.Ordinal)
            ? FileStore.Instance.XmlSerialize(portation, filePath, true)
            : FileStore.Instance.SemiColonSeparated(portation, filePath, true));
    }

    public Task<Result> OnResetToDefaultAsyncCommand(CancellationToken token) =>
        Connected(manager => manager.ResetToDefault(token));

    public Task<FirmwareUpdateResult> UpdateFirmware(FirmwareConfiguration configuration, CancellationToken cancellationToken) =>
        throw new NotSupportedException("The device protocol of this program has no firmware update");

    public Task<Result> OnReadRecordsAsyncCommand(FileInfo fileInfo, CancellationToken cancellationToken, bool canDeleteRecords) =>
        Task.FromResult(Result.Fail("The device protocol of this program has no record download"));

    /// <summary>
    /// The device restarts without answering, so the connection is closed afterwards.
    /// </summary>
    public async Task<Result> OnRebootAsyncCommand(CancellationToken cancellationToken)
    {
        // The disconnect runs only after a successful reboot command, and its result is ignored.
        // ConnectionManager.Disconnect closes the link even when the restarting device does not
        // answer, and the stored manager is cleared in any case.
        var result = await Connected(manager => manager.Reboot(cancellationToken)).ConfigureAwait(false);
        if (result.IsSuccess)
        {
            await OnDisconnectAsyncCommand(cancellationToken).ConfigureAwait(false);
        }

        return result;
    }

    public Task<Result<ICollection<ulong>>> GetLoginIds(CancellationToken cancellationToken) =>
        Connected(manager => manager.GetLogInIds(cancellationToken));

    /// <summary>
    /// Downloads the file in chunks, asks again for any chunk that did not arrive, checks the
    /// file's CRC, tells the device whether it all worked and saves the file.
    /// </summary>
    public Task<Result> DownloadFileFromDevice(string fileToSavePath, string fileInDevicePath, CancellationToken cancellationToken) =>
        Connected(async manager =>
        {
            var item = await manager.DownloadFileFromPath(fileInDevicePath, cancellationToken).ConfigureAwait(false);
            if (item.IsFailure)
            {
                return item;
            }

            // Each missing chunk is asked for once. The first chunk that fails stops the retries,
            // and GetFile then decides whether what did arrive still makes a whole file.
            foreach (var missingChunk in item.Value.MissingChunks.ToList())
            {
                var chunk = await manager.CaptureDump(missingChunk, cancellationToken).ConfigureAwait(false);
                if (chunk.IsFailure)
                {
                    break;
                }

                item.Value.AddChunk(chunk.Value);
            }

            var file = item.Value.GetFile();
            // The device is told the outcome before any failure is returned, so the
            // acknowledgement goes out on both the success and the failure path.
            await manager.SendDownloadCompletedAck(file.IsSuccess, cancellationToken).ConfigureAwait(false);
            if (file.IsFailure)
            {
                return file;
            }

            // GetFullPath makes a bare file name such as "dump.bin" resolve inside the working
            // folder, so GetDirectoryName still yields a folder for CreateDirectory.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileToSavePath))!);
            // The file is written only after the device was told of success, and an existing file
            // at that path is overwritten.
            await File.WriteAllBytesAsync(fileToSavePath, file.Value, cancellationToken).ConfigureAwait(false);
            return Result.Ok();
        });

    /// <summary>
    /// The file is read, whole and into memory, only after the device accepts the upload
    /// notification. A refused notification ends the upload without reading the file.
    /// </summary>
    public Task<Result> UploadFileToDevice(string fileToUploadPath, string fileInDevicePath, CancellationToken cancellationToken) =>
        Connected(manager => manager.NotifyDeviceWithUploadingFile(fileToUploadPath, fileInDevicePath, cancellationToken)
            .OnSuccess(info => manager.HandleFileDataSending(File.ReadAllBytes(fileToUploadPath), info, cancellationToken)));

    public Task<Result<DeviceFileInfo>> RequestFileInfo(string fileInDevicePath, CancellationToken cancellationToken) =>
        Connected(manager => manager.RequestFileInfo(fileInDevicePath, cancellationToken));

    public Task<Result> ExecuteLockCommand(TstLock tstLock, CommandId commandId, CancellationToken cancellationToken) =>
        Connected(manager => manager.ExecuteLockCommand(tstLock, commandId, cancellationToken));

    /// <summary>
    /// Sends a command described by the configuration (ids and payload) and gives back the
    /// reply's payload as text.
    /// </summary>
    public Task<Result<string>> OnExecuteDynamicCommand(CancellationToken cancellationToken, StatusTransferArgs args) =>
        Connected(manager => manager.ExecuteAdvancedRequest(args.RequestId, args.PayloadBytes ?? [], args.ResponseTimeout, args.ResponseAckId, cancellationToken)
            .OnSuccess(response => Encoding.ASCII.GetString(response.Payload)));

    public Task<Result> OnEscapeTranspMode(CancellationToken cancellationToken) =>
        Connected(manager => manager.ExitBlueNrgTranspMode(cancellationToken));

    public Task<Result> OnGetDtcData(CancellationToken cancellationToken) =>
        Connected(manager => manager.GetDtcData(cancellationToken));

    public Task<Result> OnClearDtcData(CancellationToken cancellationToken) =>
        Connected(manager => manager.ClearDtcData(cancellationToken));

    public Task<Result> OnScanCanData(CancellationToken cancellationToken) =>
        Connected(manager => manager.CanScanAsync(cancellationToken));

    public Task<Result<KeywordInfo>> GetKeywordStatus(CancellationToken cancellationToken) =>
        Connected(manager => manager.ExecuteKeywordCommand(GetKeywordStatusCommand.Default, cancellationToken));

    /// <summary>
    /// Reads the keyword state of a device that is not connected, first silencing its log output
    /// when asked to.
    /// </summary>
    public Task<Result<KeywordInfo>> GetKeywordStatus(string port, bool disableLog, CancellationToken cancellationToken) =>
        OnPort(port, async manager =>
        {
            // The log is silenced first so log lines do not mix into the keyword reply. The result
            // of DisableLog is not checked, and the status is asked for either way.
            if (disableLog)
            {
                await manager.DisableLog(cancellationToken).ConfigureAwait(false);
            }

            return await manager.ExecuteKeywordCommand(GetKeywordStatusCommand.Default, cancellationToken).ConfigureAwait(false);
        }, cancellationToken);

    public Task<Result<KeywordInfo>> EnterKeyword(string keyword, CancellationToken cancellationToken) =>
        Connected(manager => manager.ExecuteKeywordCommand(new EnterKeywordCommand(keyword), cancellationToken));

    /// <summary>
    /// On the connected port this uses the stored manager; on any other port OnPort connects there
    /// just for this request and leaves again.
    /// </summary>
    public Task<Result<string>> OnGetUnlockCode(string port, CancellationToken cancellationToken) =>
        OnPort(port, manager => manager.GetUnlockCode(cancellationToken), cancellationToken);

    public Task<Result<KeywordInfo>> UnlockDevice(string code, CancellationToken token) =>
        Connected(manager => manager.ExecuteKeywordCommand(new UnlockCommand(code), token));

    public Task<Result<KeywordInfo>> ChangeKeyword(string changeOldKeyword, string changeNewKeyword, CancellationToken cancellationToken) =>
        Connected(manager => manager.ExecuteKeywordCommand(new ChangeKeywordCommand(changeOldKeyword, changeNewKeyword), cancellationToken));

    public Task<Result<KeywordInfo>> RemoveKeyword(CancellationToken cancellationToken) =>
        Connected(manager => manager.ExecuteKeywordCommand(RemoveKeywordCommand.Default, cancellationToken));

    public Task<Result<KeywordInfo>> SetKeyword(string setKeywordText, string setKeywordTextRepeat, CancellationToken cancellationToken) =>
        Connected(manager => manager.ExecuteKeywordCommand(new SetKeywordCommand(setKeywordText, setKeywordTextRepeat), cancellationToken));

    public Task<Result<SimOperationInfo>> OnSimPinOperationAsyncCommand(SimPinOperationCode operationCode, string currentPin, string newPin,
        CancellationToken cancellationToken) =>
        Connected(manager => manager.SimPinOperation(operationCode, currentPin, newPin, cancellationToken));

    public Task<Result<List<CertificateInDeviceInfo>>> ListExistingCertificateFiles(CancellationToken cancellationToken) =>
        Connected(manager => manager.ListExistingCertificateFiles(cancellationToken));

    public Task<Result> UploadCertificateFilesToDevice(string[] paths, CancellationToken cancellationToken) =>
        Connected(async manager =>
        {
            foreach (var path in paths)
            {
                // Each certificate is announced first, and its bytes are read and sent only when
                // the device accepts. The first failure is returned, and certificates uploaded
                // before it are not undone here.
                var uploaded = await manager.NotifyDeviceWithUploading(path, cancellationToken)
                    .OnSuccess(info => manager.HandleFileDataSending(File.ReadAllBytes(path), info, cancellationToken))
                    .ConfigureAwait(false);
                if (uploaded.IsFailure)
                {
                    return uploaded;
                }
            }

            return Result.Ok();
        });

    /// <summary>
    /// Not wrapped in Connected: each file goes through DownloadFileFromDevice, which checks the
    /// connection itself. An empty list therefore returns Ok even when no device is connected.
    /// </summary>
    public async Task<Result> DownloadCertificateFilesFromDevice(List<string> certificateFilesPaths, string fileSavePath, CancellationToken cancellationToken)
    {
        foreach (var path in certificateFilesPaths)
        {
            // Each file keeps its own name inside the folder; for example, "/certs/ca.pem" with
            // folder "C:\out" is saved as "C:\out\ca.pem". Two device paths with the same file
            // name end in the same local file.
            var downloaded = await DownloadFileFromDevice(Path.Combine(fileSavePath, Path.GetFileName(path)), path, cancellationToken)
                .ConfigureAwait(false);
            if (downloaded.IsFailure)
            {
                return downloaded;
            }
        }

        return Result.Ok();
    }

    public Task<Result> DeleteFilesFromDevice(IEnumerable<string> paths, CancellationToken cancellationToken) =>
        Connected(async manager =>
        {
            // Paths are deleted one by one in the given order. The first failure is returned, and
            // the remaining paths are not attempted.
            foreach (var path in paths)
            {
                var deleted = await manager.DeleteFilesFromDevice(path, cancellationToken).ConfigureAwait(false);
                if (deleted.IsFailure)
                {
                    return deleted;
                }
            }

            return Result.Ok();
        });

    public Task<Result<AdvancedResponse>> GetIccidBindStatus(CancellationToken cancellationToken) =>
        Advanced(CommandId.GetIccidBindStatus, [], cancellationToken);

    /// <summary>
    /// The activation code goes out as ASCII bytes, so any non-ASCII character is sent as '?'.
    /// </summary>
    public Task<Result<AdvancedResponse>> BindIccid(string activationCode, CancellationToken cancellationToken) =>
        Advanced(CommandId.IccidBind, Encoding.ASCII.GetBytes(activationCode), cancellationToken);

    public Task<Result<AdvancedResponse>> UnlockIccid(string activationCode, CancellationToken cancellationToken) =>
        Advanced(CommandId.IccidUnlock, Encoding.ASCII.GetBytes(activationCode), cancellationToken);

    /// <summary>
    /// Awaiting turns the Result&lt;AdvancedResponse&gt; into a plain Result, dropping the reply's
    /// payload. The three counter resets below work the same way.
    /// </summary>
    public async Task<Result> OnResetReceivedSms(CancellationToken cancellationToken) =>
        await Advanced(CommandId.ResetReceivedSmsSync, [], cancellationToken).ConfigureAwait(false);

    public async Task<Result> OnResetSentSms(CancellationToken cancellationToken) =>
        await Advanced(CommandId.ResetSentSmsSync, [], cancellationToken).ConfigureAwait(false);

    public async Task<Result> OnResetReceivedData(CancellationToken cancellationToken) =>
        await Advanced(CommandId.ResetReceivedDataSync, [], cancellationToken).ConfigureAwait(false);

    public async Task<Result> OnResetSentData(CancellationToken cancellationToken) =>
        await Advanced(CommandId.ResetSentDataSync, [], cancellationToken).ConfigureAwait(false);

    /// <summary>
    /// Reads the device's statuses. They carry the status protocol version and features, which
    /// decide the advanced commands the device takes, and its vehicle (Tetra) features.
    /// </summary>
    public async Task<Result<List<ResponseValue>>> OnGetInternalStatus(CancellationToken cancellationToken)
    {
        // Succeeds or fails as a whole: on failure nothing in CurrentDevice changes, and
        // StatusesReceived keeps its value.
        var statuses = await Statuses(CommandId.GetStatusData, [], cancellationToken).ConfigureAwait(false);
        if (statuses.IsFailure)
        {
            return statuses;
        }

        foreach (var status in statuses.Value)
        {
            // Each value is taken as StatusData and its converted value is used. Ids not handled
            // below are still returned to the caller but leave CurrentDevice untouched.
            var value = ((StatusData)status.Value).ConvertedValue;
            switch ((DeviceStatusParameterId)(uint)status.Key)
            {
                // The version is taken only when it arrives as bytes. The manager gets the
                // ProtocolVersion that CurrentDevice derived from those bytes, not the raw bytes.
                // Without a stored manager, only the device is updated.
                case DeviceStatusParameterId.StatusProtocolVersion when value is byte[] version:
                    _currentDevice.UpdateProtocolVersion(version);
                    _connectionManager?.UpdateProtocolVersion(_currentDevice.ProtocolVersion);
                    break;
                case DeviceStatusParameterId.StatusProtocolFeatures:
                    // The features value goes through Int64 with the invariant culture, so both a
                    // number and a numeric string convert.
                    _currentDevice.StatusProtocolFeatures = (StatusProtocolFeatures)Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    _connectionManager?.UpdateStatusProtocolFeatures(_currentDevice.StatusProtocolFeatures);
                    break;
                case DeviceStatusParameterId.TetraFeatures:
                    // A new TetraFeatures replaces the old one before its bits are set, so bits
                    // from an earlier read do not carry over.
                    _currentDevice.TetraFeatures = new TetraFeatures();
                    _currentDevice.TetraFeatures.Set(Convert.ToUInt64(value, CultureInfo.InvariantCulture));
                    break;
            }
        }

        // Set after every successful read, even when none of the three ids was present.
        _currentDevice.StatusesReceived = true;
        return statuses;
    }

    /// <summary>
    /// The group goes out as a one-byte payload, so only the low byte of the enum's value is sent.
    /// </summary>
    public Task<Result<List<ResponseValue>>> OnGetExtendedStatusGroup(ExtendedStatusDataGroups extendedStatusDataGroup, CancellationToken cancellationToken) =>
        Statuses(CommandId.GetExtendedStatusData, [(byte)extendedStatusDataGroup], cancellationToken);

    public Task<Result<List<ResponseValue>>> OnGetIoStatus(CancellationToken cancellationToken) =>
        Statuses(CommandId.GetIoInfo, [], cancellationToken);

    public Task<Result<List<ResponseValue>>> OnGetObdStatus(CancellationToken cancellationToken) =>
        Statuses(CommandId.GetObdInfo, [], cancellationToken);

    public Task<Result<List<ResponseValue>>> OnGetLvcanStatus(CancellationToken cancellationToken) =>
        Statuses(CommandId.GetLvCanInfo, [], cancellationToken);

    public Task<Result<List<ushort>>> OnGetLvCanProgramNumbers(CancellationToken cancellationToken) =>
        Connected(manager => manager.GetLvCanProgramNumbers(cancellationToken));

    /// <summary>
    /// The format time comes from the device's USB format timeouts. Without features, 0 is passed,
    /// and AdvancedReadInternal reads a command whose override is not above 0 with its 2000 ms
    /// default. A successful exchange is then turned into the device status that the reply carries.
    /// </summary>
    public async Task<Result> OnFormatMicroSd(CancellationToken cancellationToken) =>
        (await Connected(manager => manager.ExecuteAdvancedRequest(CommandId.FormatFileSystem, [],
            _currentDevice.DeviceFeatures?.FormatSdCardTimeouts().GetValueOrDefault(LinkType.Usb) ?? 0, null, cancellationToken))
            .ConfigureAwait(false))
            .OnSuccess(response => response.ToDeviceStatus());

    /// <summary>
    /// Dallas sensors get their temperature ids; every other sensor type is asked for LLS fuel ids
    /// and values. The reply payload is returned raw.
    /// </summary>
    public Task<Result<byte[]>> GetSenorsIds(SensorType sensorType, CancellationToken cancellationToken) =>
        Advanced(sensorType == SensorType.Dallas ? CommandId.GetDallasTemperatureIds : CommandId.LLSRequestFuelIdsAndValues, [], cancellationToken)
            .OnSuccess(response => response.Payload);

    public async Task<Result> OnCheckTsmConnection(CancellationToken cancellationToken) =>
        (await Advanced(CommandId.CheckTsmConnection, [], cancellationToken).ConfigureAwait(false)).OnSuccess(response => response.ToDeviceStatus());

    /// <summary>
    /// The parameter id goes out as two bytes, in the byte order EndianBitConverter uses.
    /// </summary>
    public Task<Result<AdvancedResponse>> GetSingleParameterDataAsync(DeviceStatusParameterId parameterId, CancellationToken cancellationToken) =>
        Advanced(CommandId.GetSingleParameterData, EndianBitConverter.GetBytes((ushort)parameterId), cancellationToken);

    public Task<Result<BluetoothControlInfo>> EnableDiscoverable(CancellationToken cancellationToken) =>
        Connected(manager => manager.EnableDiscoverable(cancellationToken));

    public Task<Result<BluetoothControlInfo>> StartScan(CancellationToken cancellationToken) =>
        Connected(manager => manager.StartScan(cancellationToken));

    public Task<Result<BluetoothControlInfo>> StopScan(CancellationToken cancellationToken) =>
        Connected(manager => manager.StopScan(cancellationToken));

    public Task<Result<BluetoothControlInfo>> GetScanState(CancellationToken cancellationToken) =>
        Connected(manager => manager.GetScanState(cancellationToken));

    public Task<Result<BluetoothControlInfo>> GetDiscoveredList(CancellationToken cancellationToken) =>
        Connected(manager => manager.GetDiscoveredList(cancellationToken));

    public Task<Result<BluetoothControlInfo>> GetPairedList(CancellationToken cancellationToken) =>
        Connected(manager => manager.GetPairedList(cancellationToken));

    public Task<Result<BluetoothControlInfo>> StartPairing(string address, CancellationToken cancellationToken) =>
        Connected(manager => manager.StartPairing(address, cancellationToken));

    public Task<Result<BluetoothControlInfo>> GetPairingStatus(CancellationToken cancellationToken) =>
        Connected(manager => manager.GetPairingStatus(cancellationToken));

    public Task<Result<BluetoothControlInfo>> EnterPin(string pin, CancellationToken cancellationToken) =>
        Connected(manager => manager.EnterPin(pin, cancellationToken));

    public Task<Result<BluetoothControlInfo>> ClearAllPairedList(CancellationToken cancellationToken) =>
        Connected(manager => manager.ClearAllPairedList(cancellationToken));

    public Task<Result<BluetoothControlInfo>> ClearPairedByAddress(string address, CancellationToken cancellationToken) =>
        Connected(manager => manager.ClearPairedByAddress(address, cancellationToken));

    public Task<Result<List<ResponseValue>>> DiscoverBleDevices(CancellationToken cancellationToken) =>
        Connected(manager => manager.DiscoverBleDevices(cancellationToken));

    public Task<Result<List<ResponseValue>>> GetBleServices(byte[] address, CancellationToken cancellationToken) =>
        Connected(manager => manager.GetBleServices(address, cancellationToken));

    public Task<Result<StringBuilder>> CaptureLog(TimeSpan logCaptureTimeout, CancellationToken cancellationToken) =>
        Connected(manager => manager.CaptureLog(logCaptureTimeout, cancellationToken));

    /// <summary>
    /// Downloads every dump file the device lists into the folder.
    /// </summary>
    public Task<Result> CaptureDump(string directoryPath, CancellationToken cancellationToken) =>
        Connected(async manager =>
        {
            // Each file is fetched through DownloadFileFromDevice, whose manager calls each take
            // the manager's lock on their own. This job holds no lock, so the nesting does not
            // block.
            var structure = await manager.GetDumpFilesStructure(cancellationToken).ConfigureAwait(false);
            if (structure.IsFailure)
            {
                return structure;
            }

            foreach (var fileName in structure.Value.FileNames)
            {
                // Trailing slashes are trimmed before joining, so root "/dump/" with "a.bin" gives
                // "/dump/a.bin", the same as root "/dump". The first failed download is returned,
                // and later files are skipped.
                var downloaded = await DownloadFileFromDevice(Path.Combine(directoryPath, fileName),
                    $"{structure.Value.RootDirectory.TrimEnd('/')}/{fileName}", cancellationToken).ConfigureAwait(false);
                if (downloaded.IsFailure)
                {
                    return downloaded;
                }
            }

            return Result.Ok();
        });

    public Task<Result> StartCaptureAcc(int accCaptureTime, CancellationToken cancellationToken) =>
        Connected(manager => manager.StartCaptureAcc(accCaptureTime, cancellationToken));

    public Task<Result> StopCaptureAcc(CancellationToken cancellationToken) =>
        Connected(manager => manager.StopCaptureAcc(cancellationToken));

    /// <summary>
    /// Uploads the captured accelerometer samples and writes them, one "x;y;z" line each, to a
    /// file named after the device in the folder.
    /// </summary>
    public Task<Result<List<AccResult>>> UploadAccData(string logDir, CancellationToken cancellationToken) =>
        Connected(manager => manager.UploadAccData(_currentDevice.Imei, logDir, cancellationToken)
            .OnSuccess(samples =>
            {
                // Runs only after the samples arrived. The export object gives the file's path
                // from the device type, IMEI and folder. The folder is created first, and an
                // existing file at that path is overwritten.
                var export = new AccelerometerExport(_currentDevice.FmType, _currentDevice.Imei, logDir);
                Directory.CreateDirectory(logDir);
                File.WriteAllLines(export.LogPath, samples.Select(x => $"{x.X};{x.Y};{x.Z}"));
            }));

    public Task<Result> ToggleOnDout(int id, CancellationToken cancellationToken) =>
        Connected(manager => manager.ToggleOnDout(id, cancellationToken));

    public Task<Result> ToggleOffDout(int id, CancellationToken cancellationToken) =>
        Connected(manager => manager.ToggleOffDout(id, cancellationToken));

    /// <summary>
    /// Every manager gets a new link from CreateLink, but all managers share the one login-list
    /// response handler.
    /// </summary>
    private IConnectionManager CreateConnectionManager(ConnectionType connectionType) =>
        new ConnectionManager(CreateLink(connectionType), _logInListResponseHandler);

    /// <summary>
    /// The field is checked when called. Without a device, a completed failed task is returned
    /// instead of an exception, so callers always get a Result.
    /// </summary>
    private Task<Result<T>> Connected<T>(Func<IConnectionManager, Task<Result<T>>> job) =>
        _connectionManager == null ? Task.FromResult(Result.Fail<T>(NotConnected)) : job(_connectionManager);

    private Task<Result> Connected(Func<IConnectionManager, Task<Result>> job) =>
        _connectionManager == null ? Task.FromResult(Result.Fail(NotConnected)) : job(_connectionManager);

    /// <summary>
    /// Runs a job on a port that is not the connected one, leaving the device again afterwards.
    /// </summary>
    private async Task<Result<T>> OnPort<T>(string port, Func<IConnectionManager, Task<Result<T>>> job, CancellationToken cancellationToken)
    {
        // On the connected port, the stored manager is reused rather than the port being opened a
        // second time, and it stays connected afterwards.
        if (_connectionManager != null && port == _currentDevice.Port)
        {
            return await job(_connectionManager).ConfigureAwait(false);
        }

        // Any other port is reached with the current device's connection type, since the caller
        // gives none.
        var manager = CreateConnectionManager(_currentDevice.ConnectionType);
        var connected = await manager.Connect(port, cancellationToken).ConfigureAwait(false);
        if (connected.IsFailure)
        {
            // Connect has already closed the link on failure, so only its error is passed on.
            return Result.Fail<T>(connected.Error);
        }

        var result = await job(manager).ConfigureAwait(false);
        // The result of leaving the port is not checked; the job's result is returned either way.
        await manager.Disconnect(cancellationToken).ConfigureAwait(false);
        return result;
    }

    /// <summary>
    /// Sends timeout override 0 and no acknowledgement id, so the reply is read within the
    /// manager's default time and checked against the command's own ExpectedResponseId.
    /// </summary>
    private Task<Result<AdvancedResponse>> Advanced(CommandId commandId, byte[] payload, CancellationToken cancellationToken) =>
        Connected(manager => manager.ExecuteAdvancedRequest(commandId, payload, 0, null, cancellationToken));

    /// <summary>
    /// A successful reply is parsed into status values by StatusDataResponse.GetValues; a failed
    /// exchange passes through unchanged.
    /// </summary>
    private Task<Result<List<ResponseValue>>> Statuses(CommandId commandId, byte[] payload, CancellationToken cancellationToken) =>
        Advanced(commandId, payload, cancellationToken).OnSuccess(StatusDataResponse.GetValues);
}
