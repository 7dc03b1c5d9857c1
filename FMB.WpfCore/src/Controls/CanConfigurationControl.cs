/*
 * Backs a view where the user picks a vehicle make and model from a list fetched through
 * FotaClient, downloads the matching CAN configuration, uploads it to the device at Path, deletes
 * it, and reads the stored file's details back. Construction starts RefreshDataAsync in the
 * background. Most device work first awaits EnsureStatusesReceived, which waits for device
 * statuses and caches whether the firmware can take the LVCAN file. CustomControlScan polls the
 * extended status group and assigns OemStatus; each assignment schedules OnOemStatusSet, which can
 * re-read the file when the OEM state turns to DeviceOnEnabled. IsReading keeps file-info reads
 * from overlapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using Configuration.Generator.Models.Fota;
using FMB.Core;
using FMB.Core.Communication;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Conventions;
using FMB.Core.Device;
using FMB.Core.Factory;
using FMB.Core.Helpers.Enums;
using FMB.Core.Helpers.Extensions;
using FMB.WpfCore.InternalStatuses;
using NLog;
using ResourcesLibrary;
using WPF.Base;
using FMB.Core.EventMessenger;
using Configuration.Generator.Conventions;
using Configuration.Generator.ServiceClients;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;

namespace FMB.WpfCore.Controls
{
    public class CanConfigurationControl : ControlBase
    {
        /// <summary>
        /// Pause between two extended-status polls in CustomControlScan.
        /// </summary>
        private static readonly TimeSpan ScanCycleTimeSpan = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Logger for the <see cref="CanConfigurationControl"/> class
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Maximum number of LVCAN_READ attempts in TryGetFileInfoFromDeviceAsync, one second
        /// apart, so roughly 30 seconds before a Timeout result.
        /// </summary>
        private const int ReadRetryCount = 30;

        /// <summary>
        /// Relative name, so the decoded configuration is written to the process's current
        /// directory before upload and deleted after.
        /// </summary>
        private const string TempFileName = "TempFile";

        private readonly ICommunication _commandExecutor;

        private readonly CurrentDevice _currentDevice;

        private readonly FotaClient _fotaClient;

        /// <summary>
        /// Semaphore for only allowing one call to <see cref="EnsureStatusesReceived"/> at a time
        /// </summary>
        private static readonly SemaphoreSlim CanSemaphore = new(1, 1);

        /// <summary>
        /// Set only while UploadAndSetFileAsync reads the file back after an upload, so
        /// OnChangeCleanup can cancel that read when the view is left; null at all other times.
        /// </summary>
        private CancellationTokenSource? _leaveViewCancellationTokenSource;

        /// <summary>
        /// Starts false and is only ever switched to true by SetSupportsLvcanFileUpload; upload and
        /// delete refuse to run while it is false.
        /// </summary>
        private bool _supportsLvcanFileUpload;

        /// <summary>
        /// Full vehicle list from the last successful refresh; VehicleMakes, VehicleModels and the
        /// upload's vehicle lookup are all derived from it.
        /// </summary>
        private VehicleList? _vehicles;

        private string? _label;

        private List<string>? _vehicleMakes;

        private List<Vehicle>? _vehicleModels;

        private string? _selectedVehicleMake;

        private Vehicle? _selectedVehicleModel;

        private string? _path;

        private string? _errorMessage;

        private bool _fileExists;

        private FileInformation? _fileInfo;

        private bool _isWorking;

        private bool _isReading;

        private int _readCount;

        private string? _readError;

        private InternalStatus _oemStatus;

        private bool _autoScanEnabled;

        private CanConfigurationControl(string label, string path)
        {
            _commandExecutor = ResourceLocator.GetInstance<CommandExecutor>();
            _currentDevice = ResourceLocator.GetInstance<CurrentDevice>();
            _fotaClient = ResourceLocator.GetInstance<FotaClient>();
            // Assigned through the property, so this initial status also schedules OnOemStatusSet.
            OemStatus = new InternalStatus(StaticLoc.OEMState, InternalStatusGroup.ObdLvcanInfo);

            Label = label;
            Path = path;

            // A new instance has no make selected yet, so the vehicle list and file info are
            // loaded in the background without blocking construction.
            if (SelectedVehicleMake is null)
            {
                Task.Run(RefreshDataAsync);
            }
        }

        public override ControlType ControlType => ControlType.CanConfigurationView;

        public override bool AllowIoScan => true;

        public override void OnChangeCleanup()
        {
            try
            {
                // Cancels the post-upload read-back; the using block in UploadAndSetFileAsync may
                // already have disposed the source, hence the swallowed ObjectDisposedException.
                _leaveViewCancellationTokenSource?.Cancel();
                _leaveViewCancellationTokenSource?.Dispose();
            }
            catch (ObjectDisposedException) { }

            _leaveViewCancellationTokenSource = null;
        }

        public static CanConfigurationControl Create(UiControl uiControl)
        {
            return new CanConfigurationControl(uiControl.Label ?? "Can configuration", uiControl.Path);
        }

        /// <summary>
        /// Serialises status checks across all instances through the static semaphore, polls every
        /// 500 ms until the device reports its statuses, then refreshes the LVCAN upload flag.
        /// </summary>
        private async Task EnsureStatusesReceived()
        {
            // After 30 seconds the method goes on without owning the semaphore, and then does not
            // release it in finally.
            var lockTaken = await CanSemaphore.WaitAsync(30000);
            try
            {
                while (!_currentDevice.StatusesReceived)
                {
                    Log.Trace("EnsureStatusesReceived: false, delaying");
                    // If we access in quick succession we end up awaiting tasks here
                    await Task.Delay(500);
                }

                Log.Trace($"EnsureStatusesReceived: true");

                await SetSupportsLvcanFileUpload();
            }
            finally
            {
                if (lockTaken)
                {
                    CanSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Reads the DIN9 parameter as a boolean and sets the flag only when it is true and the
        /// device also has the VehicleConf feature bit. A failed request or unparsable value leaves
        /// the flag false, so the next call asks again.
        /// </summary>
        private async Task SetSupportsLvcanFileUpload()
        {
            if (_supportsLvcanFileUpload) return; // value will not change on a device so we can wait until its false

            using var cancellationTokenSource = new CancellationTokenSource(30000);

            var value = await _commandExecutor.GetSingleParameterDataAsync(DeviceStatusParameterId.DIN9, cancellationTokenSource.Token).ConfigureAwait(false);

            if (!value.IsSuccess)
            {
                Log.Trace("SetSupportsLvcanFileUpload -> success: false");
                return;
            }

            var tetraLvcanFile = BoolValueParser.Parse(value.Value);
            if (tetraLvcanFile.IsSuccess)
                _supportsLvcanFileUpload = tetraLvcanFile.Value && _currentDevice.TetraFeatures.HasFeature(TetraFeatureBits.VehicleConf);

            Log.Trace($"SupportsLvcanFileUpload: {_supportsLvcanFileUpload}");
        }


        public override async Task CustomControlScan(CancellationToken cancellationToken)
        {
            await EnsureStatusesReceived();
            // Automatic file reloads on OEM state changes are only turned on for Tetra
            // configurations whose status protocol reports OEM state.
            AutoScanEnabled = _currentDevice.ConfigurationType == ConfigurationType.Tetra &&
                              _currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.OemState);

            // Without StatusData support the OEM state cannot be polled, so the scan ends right
            // after the flags are set.
            if (!_currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.StatusData))
                return;

            while (!cancellationToken.IsCancellationRequested)
            {
                var result = await _commandExecutor.OnGetExtendedStatusGroup(ExtendedStatusDataGroups.Data, cancellationToken);

                if (result.IsSuccess)
                {
                    // Looks up the OEM_STATE entry by key; a default result means the group did
                    // not contain it and the previous status is kept.
                    var oemStatus = result.Value.Find(v => v.Key.Equals((uint)DeviceStatusParameterId.OEM_STATE));
                    // The value is cast to StatusData and its converted value wrapped in a new
                    // status; the assignment goes through the setter and so triggers
                    // OnOemStatusSet.
                    if (oemStatus != default) OemStatus = new InternalStatus(StaticLoc.OEMState, ((StatusData)oemStatus.Value).ConvertedValue, InternalStatusGroup.ObdLvcanInfo);
                }
                else
                {
                    Log.Error("Failed to get device extended internal status. Reason: " + result.Error + ".");
                }

                // Waits one scan cycle with the caller's token, so cancellation ends the wait
                // instead of waiting out the full five seconds.
                await Task.Delay(ScanCycleTimeSpan, cancellationToken)
                    .ContinueWith(_ =>
                    {
                        Log.Info("Cancelled during delay");
                        return;
                    }, cancellationToken)
                    .ConfigureAwait(false);
            }
        }

        private async Task RefreshDataAsync()
        {
            // Clears any earlier error so a retry via RefreshDataAsyncCommand starts clean.
            ErrorMessage = string.Empty;
            try
            {
                await EnsureStatusesReceived();

                using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromMinutes(2));

                // The vehicle download and the device file-info read share one two-minute token
                // and run at the same time.
                var fotaTask = _fotaClient.GetVehiclesAsync(cancellationTokenSource.Token);
                var fileInfoTask = GetAndSetFileInfoFromDeviceAsync(cancellationTokenSource.Token);

                await Task.WhenAll(fotaTask, fileInfoTask).ConfigureAwait(false);

                // Both tasks have finished after WhenAll, so reading Result does not block.
                var result = fotaTask.Result;
                if (result.IsFailure)
                {
                    ErrorMessage = result.Error;
                    return;
                }

                _vehicles = result.Value;
                // Makes are de-duplicated and sorted. Setting the first one runs
                // RefreshVehicleModels through the setter, which also selects the first model; an
                // empty list gives an empty make, no models and a null model.
                VehicleMakes = _vehicles.Vehicles.Select(v => v.Make).Distinct().OrderBy(m => m).ToList();
                SelectedVehicleMake = VehicleMakes?.FirstOrDefault() ?? string.Empty;
            }
            catch (OperationCanceledException)
            {
                // Reached when the two-minute token expires during the download or the file read.
                ErrorMessage = "Operation canceled due CAN data retrieve timeout";
            }
        }

        private async Task UploadAndSetFileAsync()
        {
            // IsWorking stays true for the whole upload, including every early return, and is
            // cleared in finally.
            IsWorking = true;
            try
            {
                // Checks run cheapest first: bootloader mode, channel file transfer, LVCAN
                // support, then a selected make and model. The LVCAN flag is the value cached by
                // an earlier EnsureStatusesReceived call; this method does not refresh it.
                if (_currentDevice.ConfigurationType == ConfigurationType.Bootloader)
                {
                    DialogPublisher.ShowError(StaticLoc.ConnectForUpload);
                    return;
                }

                if (!_currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.FileTransferViaChannel))
                {
                    DialogPublisher.ShowError(StaticLoc.FirmwareNotSupportUpload);
                    return;
                }

                if (!_supportsLvcanFileUpload)
                {
                    DialogPublisher.ShowError(StaticLoc.FirmwareDoesNotSupportCanFileUpload);
                    return;
                }

                if (SelectedVehicleMake is null || SelectedVehicleModel is null)
                {
                    DialogPublisher.ShowError(StaticLoc.PleaseSelectVehicleAndModel);
                    Log.Error($"Device not selected");
                    return;
                }

                // The model is matched back to the full list by Vehicle_id before its
                // configuration is requested.
                var selectedVehicle = _vehicles?.Vehicles.Find(v => v.Vehicle_id == SelectedVehicleModel.Vehicle_id);
                if (selectedVehicle is null)
                {
                    DialogPublisher.ShowError(StaticLoc.UnableToParseVehicleInformation);
                    Log.Error($"deviceId can not be parsed");
                    return;
                }

                using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromMinutes(2));

                var result = await _fotaClient.GetCanConfigurationAsync(selectedVehicle.Vehicle_id, _currentDevice.Imei, _currentDevice.ChipId ?? "16", cancellationTokenSource.Token);

                if (result.IsFailure)
                {
                    DialogPublisher.ShowError(result.Error);
                    return;
                }

                // Re-reads the device so an existing file stops the upload; an existing file has
                // to be removed with DeleteFileAsync before a new one can be uploaded.
                await GetAndSetFileInfoFromDeviceAsync(cancellationTokenSource.Token);
                if (_fileExists)
                {
                    Log.Error($"Existing file found, skipping update");
                    return;
                }

                // The service result is Base64 text; the decoded bytes go to the temporary file
                // that UploadFileToDevice reads from.
                await File.WriteAllBytesAsync(TempFileName, System.Convert.FromBase64String(result.Value), cancellationTokenSource.Token);

                Log.Info($"Will be uploading file to device");

                var uploadResult = await _commandExecutor.UploadFileToDevice(TempFileName, Path, cancellationTokenSource.Token);
                if (uploadResult.IsFailure)
                {
                    Log.Error("Failed to upload file. " + uploadResult.Error);
                    File.Delete(TempFileName);
                    DialogPublisher.ShowError(uploadResult.Error);
                    return;
                }

                Log.Info($"Finished uploading file");
                File.Delete(TempFileName);

                // The read-back uses a fresh token source without a timeout, stored in the field
                // so leaving the view can cancel it; success is only shown when the file details
                // are read and parsed.
                using (_leaveViewCancellationTokenSource = new())
                {
                    if (await GetAndSetFileInfoFromDeviceAsync(_leaveViewCancellationTokenSource.Token))
                    {
                        DialogPublisher.ShowSuccess(StaticLoc.CANConfigurationFileWasSuccessfullyUploaded);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Log.Warn("UploadAndSetFileAsync -> Operation Canceled");
            }
            catch (Exception ex)
            {
                // Any other failure, such as invalid Base64 or a file write error, is logged here
                // without a dialog.
                Log.Error(ex, $"UploadAndSetFileAsync");
            }
            finally
            {
                IsWorking = false;
                // Drops the reference to the already disposed source so OnChangeCleanup has
                // nothing to cancel.
                _leaveViewCancellationTokenSource = null;
            }
        }

        private async Task DeleteFileAsync()
        {
            // Bootloader mode is checked before waiting for statuses, so that case returns at
            // once.
            if (_currentDevice.ConfigurationType == ConfigurationType.Bootloader)
            {
                DialogPublisher.ShowError(StaticLoc.ConnectForDelete);
                return;
            }

            await EnsureStatusesReceived();
            if (!_currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.FileTransferViaChannel))
            {
                DialogPublisher.ShowError(StaticLoc.FirmwareNotSupportDelete);
                return;
            }

            if (!_supportsLvcanFileUpload)
            {
                DialogPublisher.ShowError(StaticLoc.FirmwareDoesNotSupportCanFileFunctionality);
                return;
            }

            Log.Info($"Will be requesting to delete a file: {Path}");

            // Deletes only the file at Path and runs without a timeout.
            var result = await _commandExecutor.DeleteFilesFromDevice(new[] { Path }, CancellationToken.None);
            if (result.IsFailure)
            {
                Log.Error($"Failed to delete file: {Path}. Reason: {result.Error}");
                DialogPublisher.ShowError(result.Error);
                return;
            }

            // Re-reads the file so FileExists and FileInfo reflect the deletion; success is shown
            // whatever that read returns.
            await GetAndSetFileInfoFromDeviceAsync();

            Log.Info($"Finished deleting file");

            DialogPublisher.ShowSuccess(StaticLoc.FileDeleted);
        }

        private void RefreshVehicleModels()
        {
            // Models are filtered by the selected make and sorted by caption; without a vehicle
            // list the result is empty and no model is selected.
            VehicleModels = _vehicles is not null
                ? _vehicles.Vehicles
                    .Where(v => v.Make.Equals(SelectedVehicleMake))
                    .OrderBy(m => m.VehicleCaption)
                    .ToList()
                : new List<Vehicle>();

            SelectedVehicleModel = VehicleModels.FirstOrDefault();
        }

        /// <summary>
        /// Returns true only when both the file info and its payload are read and parsed into
        /// FileInfo. Any call made while a read is in progress returns false at once, leaving
        /// FileExists and FileInfo as they are.
        /// </summary>
        private async Task<bool> GetAndSetFileInfoFromDeviceAsync(CancellationToken cancellationToken = default)
        {
            if (IsReading) return false;

            if (_currentDevice.ConfigurationType == ConfigurationType.Bootloader)
            {
                FileExists = false;
                return false;
            }

            IsReading = true;
            try
            {
                await EnsureStatusesReceived();

                // Reading file info by path depends on storage file transfer support, a different
                // flag from the channel transfer that upload and delete check.
                if (!_currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.FileTransferViaStorage))
                {
                    Log.Error($"GetAndSetFileInfoFromDeviceAsync() -> Firmware does not support sending file info request by path.");
                    FileExists = false;
                    return false;
                }

                Log.Info($"GetAndSetFileInfoFromDeviceAsync() -> Will be requesting file info of file: {Path}");

                var fileInfoResult = await _commandExecutor.RequestFileInfo(Path, cancellationToken);
                if (fileInfoResult.IsFailure)
                {
                    Log.Error($"GetAndSetFileInfoFromDeviceAsync() -> Failed to get file info of file: {Path}. Reason: {fileInfoResult.Error}");
                    FileExists = false;
                    return false;
                }

                // FileExists turns true as soon as the info request succeeds, even if the payload
                // read below fails; that failure is shown through ReadError.
                FileExists = true;
                ReadError = string.Empty;

                Log.Info($"GetAndSetFileInfoFromDeviceAsync() -> Received file info: TimeStamp[{fileInfoResult.Value.TimeStamp}], FileSize[{fileInfoResult.Value.FileSize}].");

                var payloadResult = await TryGetFileInfoFromDeviceAsync(cancellationToken);
                if (payloadResult.IsFailure)
                {
                    ReadError = payloadResult.Error;
                    return false;
                }
                Log.Info($"GetAndSetFileInfoFromDeviceAsync() -> Payload information: {payloadResult.Value}.");

                // Combines the timestamp from the info request with the ASCII payload read from
                // the parameter.
                FileInfo = FileInformation.Parse(fileInfoResult.Value.TimeStamp, payloadResult.Value);
                return true;
            }
            catch (OperationCanceledException)
            {
                Log.Warn("GetAndSetFileInfoFromDeviceAsync -> Operation Canceled");
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"GetAndSetFileInfoFromDeviceAsync()");
            }
            finally
            {
                IsReading = false;
            }

            return false;
        }

        private async Task<Result<string>> TryGetFileInfoFromDeviceAsync(CancellationToken cancellationToken)
        {
            await EnsureStatusesReceived();

            //Had to add a retry mechanic because fota doesn't write/update CAN config file right away.
            //This could lead to timeouts being shown when using this module for the first time.
            for (var i = 1; i <= ReadRetryCount; i++)
            {
                // Exposed so the view can show which attempt is running.
                ReadCount = i;

                var lvcanRead = await _commandExecutor.GetSingleParameterDataAsync(DeviceStatusParameterId.LVCAN_READ, cancellationToken);

                // A failed request ends the loop at once; only a payload too short to hold content
                // is retried.
                if (lvcanRead.IsFailure)
                {
                    return Result.Fail<string>(StaticLoc.ErrorReadingFile);
                }

                Log.Info($"TryGetFileInfoFromDeviceAsync -> Received file payload of len {lvcanRead.Value.Payload.Length}");

                // We have read file payload successfully
                if (lvcanRead.Value.Payload.Length > 5)
                {
                    // Bytes after the first five are decoded as ASCII; a payload of five bytes or
                    // fewer counts as not yet written and is tried again one second later.
                    return Result.Ok(Encoding.ASCII.GetString(lvcanRead.Value.Payload[5..]));
                }

                await Task.Delay(1000, cancellationToken);
            }

            return Result.Fail<string>(StaticLoc.Timeout);
        }

        private async Task ScanAsync()
        {
            // Sends the CAN data scan command with no timeout and reports the outcome in a dialog.
            var result = await _commandExecutor.OnScanCanData(CancellationToken.None);

            if (result.IsFailure)
            {
                DialogPublisher.ShowError(result.Error);
            }
            else
            {
                DialogPublisher.ShowSuccess(StaticLoc.CommandSentSuccessfully);
            }
        }

        public string? Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }

        public List<string>? VehicleMakes
        {
            get => _vehicleMakes;
            set => SetProperty(ref _vehicleMakes, value);
        }

        public List<Vehicle>? VehicleModels
        {
            get => _vehicleModels;
            set => SetProperty(ref _vehicleModels, value);
        }

        public string? SelectedVehicleMake
        {
            get => _selectedVehicleMake;
            set
            {
                // The model list is rebuilt on every assignment, even when the make does not
                // change, which also resets the selected model to the first one.
                SetProperty(ref _selectedVehicleMake, value);
                RefreshVehicleModels();
            }
        }

        public Vehicle? SelectedVehicleModel
        {
            get => _selectedVehicleModel;
            set => SetProperty(ref _selectedVehicleModel, value);
        }

        public string? Path
        {
            get => _path;
            set => SetProperty(ref _path, value);
        }

        public string? ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public bool FileExists
        {
            get => _fileExists;
            set => SetProperty(ref _fileExists, value);
        }

        public FileInformation? FileInfo
        {
            get => _fileInfo;
            set => SetProperty(ref _fileInfo, value);
        }

        public bool IsWorking
        {
            get => _isWorking;
            set => SetProperty(ref _isWorking, value);
        }

        public bool IsReading
        {
            get => _isReading;
            set => SetProperty(ref _isReading, value);
        }

        /// <summary>
        /// Current read retry count when trying to read the CAN file without any errors.
        /// </summary>
        public int ReadCount
        {
            get => _readCount;
            set => SetProperty(ref _readCount, value);
        }

        public string? ReadError
        {
            get => _readError;
            set => SetProperty(ref _readError, value);
        }

        public InternalStatus OemStatus
        {
            get => _oemStatus;
            set
            {
                SetProperty(ref _oemStatus, value);
                // Each assignment schedules OnOemStatusSet on the thread pool without awaiting it,
                // so the caller never waits for a file read.
                _ = Task.Run(() => OnOemStatusSet(value?.Value));
            }
        }

        private async Task OnOemStatusSet(object? value)
        {
            // Note: we need to also take in the scenario where we remotely changed `OemState` meanwhile.
            if (!AutoScanEnabled || FileExists || IsReading || value is null)
            {
                Log.Trace($"OnOemStatusSet ({value}) -> AutoScanEnabled:{AutoScanEnabled}, FileExists: {FileExists}, IsReading: {IsReading},  file read skipped");
                return;
            }

            // Only the DeviceOnEnabled state triggers a reload; any other or unparsable value is
            // just logged.
            if (value.TryParseFromInternalStatus(out var state) && state is OemState.DeviceOnEnabled)
            {
                Log.Info($"OnOemStatusSet ({value}:{state} -> trying to reload CAN file from device");
                await GetAndSetFileInfoFromDeviceAsync();
            }
            else
            {
                Log.Trace($"OnOemStatusSet ({value}:{state}) ->  AutoScanEnabled:{AutoScanEnabled}, FileExists: {FileExists}, IsReading: {IsReading}, changed to {value}, file read skipped");
            }
        }

        public bool AutoScanEnabled
        {
            get => _autoScanEnabled;
            set => SetProperty(ref _autoScanEnabled, value);
        }

        public RelayCommand RefreshDataAsyncCommand
        {
            get
            {
                // Every get returns a new command; this one reloads the vehicle list and file
                // info.
                return new RelayCommand(async () =>
                {
                    await RefreshDataAsync();
                });
            }
        }

        public RelayCommand GetFileAsyncCommand
        {
            get
            {
                // Despite its name, this command runs the full download-and-upload flow.
                return new RelayCommand(async () =>
                {
                    await UploadAndSetFileAsync();
                });
            }
        }

        public RelayCommand DeleteFileAsyncCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    await DeleteFileAsync();
                });
            }
        }

        public RelayCommand ScanAsyncCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    await ScanAsync();
                });
            }
        }

    }
}
