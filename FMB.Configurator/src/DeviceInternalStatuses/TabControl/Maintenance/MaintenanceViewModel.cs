/*
 * Backs a maintenance tab that captures device logs, dumps and Acc data into archive folders,
 * toggles douts, keeps LLS calibration rows with a fitted four-coefficient polynomial and CSV
 * export, and checks the TSM connection. Each public command is created in the constructor and
 * bound to a private handler that calls the device command executor, then reports through
 * DialogPublisher and Messenger and sets Show*Open flags on the model. Log and Acc capture share
 * the _captureLogCompleted flag with Countdown, which publishes the remaining seconds until a
 * capture's finally block sets that flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Configuration.Generator;
using Configuration.Generator.Shared.XmlModels;
using Configurator.Shared.Functional;
using FMB.Configurator.DeviceInternalStatuses.Douts;
using FMB.Core;
using FMB.Core.Communication.Events.Notification;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Device;
using FMB.Core.DeviceDataExport;
using FMB.Core.Events;
using FMB.Core.Helpers;
using FMB.Core.Helpers.Writers;
using FMB.Core.EventMessenger;
using FMB.Core.Services;
using SettingsService = FMB.Core.SettingsService;
using FMB.Portation;
using FMB.WpfCore.InternalStatuses;
using FMB.WpfCore.Interfaces;
using Microsoft.Win32;
using NLog;
using ResourcesLibrary;
using SerialPortWrapper;
using WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Maintenance
{
    public class MaintenanceViewModel : ViewModelAbstract<MaintenanceModel>
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private readonly ICommunication _commandExecutor;
        private readonly ConnectedDeviceStatus.ConnectedDeviceStatusViewModel _connectedDeviceStatusViewModel;
        /// <summary>
        /// Resolved from the service locator by the field initializer, before the constructor body
        /// runs; supplies the configuration saved beside each log and dump.
        /// </summary>
        private readonly IConfigurationProvider _configurationProvider = ResourceLocator.GetInstance<IConfigurationProvider>();
        private readonly IProcessService _processService;

        /// <summary>
        /// Set false when a log or Acc capture starts and true in its finally block; Countdown
        /// checks it every 100 ms to know when to stop.
        /// </summary>
        private bool _captureLogCompleted;
        private CurrentDevice _currentDevice;
        private MaintenanceModel _model;
        private string _tsmIridium;

        public MaintenanceViewModel(CurrentDevice currentDevice, CommandExecutor commandExecutor, ConnectedDeviceStatus.ConnectedDeviceStatusViewModel connectedDeviceStatusViewModel, IProcessService processService)
        {
            CurrentDevice = currentDevice;
            Model = new MaintenanceModel();
            // Starts with four empty measurement rows; OnClearRows rebuilds the same four and
            // OnRemoveRow keeps the count at four or more, matching the four coefficients a0 to
            // a3.
            Model.LlsMeasurements.Add(new LlsMeasurement());
            Model.LlsMeasurements.Add(new LlsMeasurement());
            Model.LlsMeasurements.Add(new LlsMeasurement());
            Model.LlsMeasurements.Add(new LlsMeasurement());
            CaptureLogCommand = new AsyncCommand(OnCaptureLogCommand);
            CaptureDumpCommand = new AsyncCommand(OnCaptureDumpCommand);
            CaptureAccCommand = new AsyncCommand(OnCaptureAccCommand);
            ToggleDoutStateAsyncCommand = new AsyncCommand<int>(OnToggleDoutState);
            OpenAccDir = new AsyncCommand(OnOpenAccDir);
            OpenDumpDir = new AsyncCommand(OnOpenDumpDir);
            OpenLogDir = new AsyncCommand(OnOpenLogDir);
            AddRow = new AsyncCommand(OnAddRow);
            RemoveRow = new AsyncCommand<LlsMeasurement>(OnRemoveRow);
            ClearRows = new AsyncCommand(OnClearRows);
            MeasureLlsCommand = new AsyncCommand<LlsMeasurement>(OnMeasureLlsCommand);
            CalculateLlsPolynom = new AsyncCommand(OnCalculateLlsPolynom);
            ExportLlsDataCommand = new AsyncCommand(OnExportLlsDataCommand);
            CheckTsmConnection = new AsyncCommand(OnCheckTsmConnection);
            _processService = processService;
            _commandExecutor = commandExecutor;
            _connectedDeviceStatusViewModel = connectedDeviceStatusViewModel;
            TsmIridium = Translator.Translate("TSM_Iridium");
        }

        public override sealed MaintenanceModel Model
        {
            get => _model;
            set => SetProperty(ref _model, value);
        }

        public CurrentDevice CurrentDevice
        {
            get => _currentDevice;
            set => SetProperty(ref _currentDevice, value);
        }

        /// <summary>
        /// Captures a device log for LogCaptureTime minutes, writes it with the current
        /// configuration into a per-device output folder, zips that folder and deletes it.
        /// Directory failures return before any state is touched; once the capture starts, the
        /// finally block ends the countdown and restarts scanning whatever the outcome.
        /// </summary>
        private async Task OnCaptureLogCommand(CancellationToken cancellationToken)
        {
            // Log and dump captures share this setting; unlike Acc capture there is no fallback,
            // so an empty value makes CreateDirectory throw and the command stops with
            // CreateDirFail.
            Model.LogCaptureDir = SettingsService.SettingsVault.LogCaptureDumpDir;

            try
            {
                Directory.CreateDirectory(Model.LogCaptureDir);
            }
            catch (Exception)
            {
                Log.Error("Can't create directory");
                DialogPublisher.ShowError(StaticLoc.CreateDirFail);
                return;
            }

            _captureLogCompleted = false;
            // Read as minutes here, while the Acc capture time below is read as seconds.
            var logCaptureTime = TimeSpan.FromMinutes(SettingsService.SettingsVault.LogCaptureTime);
            // Built from the device type, IMEI and base directory, LogExport supplies the output
            // folder and the log, configuration and zip paths used below.
            var logExport = new LogExport(CurrentDevice.FmType, CurrentDevice.Imei, Model.LogCaptureDir);

            try
            {
                Directory.CreateDirectory(logExport.OutputDirectory);
            }
            catch (Exception)
            {
                Log.Error("Can't create output directory");
                DialogPublisher.ShowError(StaticLoc.CreateDirFail);
                return;
            }

            // Cleared before the capture; the finally block restarts InfiniteScan only if the flag
            // is still false by then.
            _connectedDeviceStatusViewModel.ScanRunning = false;

            Messenger.Instance.Send(CommandExecutionNotificationEventArgs.LogCapture(CaptureLogCommand));

            // Not awaited: the countdown runs alongside CaptureLog and ends when the finally block
            // sets _captureLogCompleted or the token is cancelled.
            Countdown(logCaptureTime, cancellationToken);

            try
            {
                var result = await _commandExecutor.CaptureLog(logCaptureTime, cancellationToken);
                if (result.IsSuccess)
                {
                    var textFileWriter = new TextFileWriter(logExport.LogPath);
                    textFileWriter.Write(result.Value.ToString());
                    textFileWriter.Save();

                    // The current configuration is stored next to the log so the archive holds
                    // both.
                    Result<Configuration.Generator.Shared.XmlModels.Configuration> configurationResult = _configurationProvider.Provide();
                    await _commandExecutor.OnStoreConfigurationToFileAsyncCommand(configurationResult!, logExport.CfgPath, cancellationToken);

                    // Zipping comes before the recursive delete, so the captured files remain only
                    // inside the archive.
                    FileStore.Instance.CompressFolder(logExport.ZipPath, outputDirectory: logExport.OutputDirectory);
                    Directory.Delete(logExport.OutputDirectory, true);

                    DialogPublisher.HideAll();
                    Model.ShowLogOpen = true;
                }
                else
                {
                    DialogPublisher.ShowError(result.Error);
                    Model.ShowLogOpen = false;
                }
            }
            finally
            {
                // Runs on success, failure or exception: stops Countdown and resumes scanning if
                // nothing restarted it.
                _captureLogCompleted = true;

                if (!_connectedDeviceStatusViewModel.ScanRunning)
                {
                    _connectedDeviceStatusViewModel.InfiniteScan(new CancellationTokenSource().Token);
                }
            }
        }
        
        /// <summary>
        /// Publishes the remaining whole seconds every 100 ms until the token is cancelled or
        /// _captureLogCompleted is set. The cast truncates toward zero: with 120 s and 30.4 s
        /// elapsed it sends 89, and past the limit the value turns negative, e.g. -1 at 121.5 s. A
        /// cancelled Task.Delay throws, which is caught and logged, so cancellation does not fault
        /// this task.
        /// </summary>
        private async Task Countdown(TimeSpan logCaptureTime, CancellationToken cancellationToken)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                while (!cancellationToken.IsCancellationRequested && !_captureLogCompleted)
                {
                    Messenger.Instance.Send(new CaptureLogEventArgs((int)(logCaptureTime - stopwatch.Elapsed).TotalSeconds));
                    await Task.Delay(100, cancellationToken: cancellationToken);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Stopwatch error");
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Same flow as log capture but with no time limit, countdown or scan handling; the output
        /// folder is zipped and then removed with retries.
        /// </summary>
        private async Task OnCaptureDumpCommand(CancellationToken cancellationToken)
        {

            Model.DumpCaptureDir = SettingsService.SettingsVault.LogCaptureDumpDir;

            try
            {
                Directory.CreateDirectory(Model.DumpCaptureDir);
            }
            catch (Exception e)
            {
                Log.Error($"Can't create directory. {e}");
                DialogPublisher.ShowError(StaticLoc.CreateDirFail);
                return;
            }

            var dumpExport = new DumpExport(CurrentDevice.FmType, CurrentDevice.Imei, Model.DumpCaptureDir);


            try
            {
                Directory.CreateDirectory(dumpExport.OutputDirectory);
            }
            catch (Exception e)
            {
                Log.Error($"Can't create output directory. {e}");
                DialogPublisher.ShowError(StaticLoc.CreateDirFail);
                return;
            }

            Messenger.Instance.Send(CommandExecutionNotificationEventArgs.DumpCapture(CaptureDumpCommand));

            // CaptureDump receives the output folder instead of returning content as CaptureLog
            // does.
            var result = await _commandExecutor.CaptureDump(dumpExport.OutputDirectory, cancellationToken);
            if (result.IsSuccess)
            {
                Result<Configuration.Generator.Shared.XmlModels.Configuration> configurationResult = _configurationProvider.Provide();
                await _commandExecutor.OnStoreConfigurationToFileAsyncCommand(configurationResult!, dumpExport.CfgPath, cancellationToken);

                FileStore.Instance.CompressFolder(dumpExport.ZipPath, outputDirectory: dumpExport.OutputDirectory);

                // Unlike the log path, an IOException while deleting here is retried instead of
                // escaping.
                await TryDeleteTempFolder(cancellationToken, dumpExport);

                DialogPublisher.HideAll();
                Model.ShowDumpOpen = true;
            }
            else
            {
                DialogPublisher.ShowError(result.Error);
                Model.ShowDumpOpen = false;
            }
        }

        /// <summary>
        /// Tries the recursive delete up to five times with 20 ms pauses; only IOException is
        /// retried and other exceptions propagate. After five failures it returns quietly and the
        /// folder stays; a pause also follows the fifth failure, and cancelling the token during a
        /// pause throws out of the method.
        /// </summary>
        private async Task TryDeleteTempFolder(CancellationToken cancellationToken, DumpExport dumpExport)
        {
            const int retryCount = 5;

            for (int i = 1; i <= retryCount; i++)
            {
                try
                {
                    Directory.Delete(dumpExport.OutputDirectory, true);
                    break;
                }
                catch (IOException e)
                {
                    Log.Error($"Cannot delete temporary folder. {e}. Retry {i} out of {retryCount}");
                    await Task.Delay(20, cancellationToken);
                }
            }
        }

        /// <summary>
        /// Starts an Acc capture on the device, waits AccCaptureTime seconds locally, stops it,
        /// then uploads the data into the capture directory. Each failure shows an error and
        /// returns; the finally block still sets _captureLogCompleted so Countdown ends.
        /// </summary>
        private async Task OnCaptureAccCommand(CancellationToken cancellationToken)
        {
            Model.AccCaptureDir = SettingsService.SettingsVault.AccCaptureDir;

            // Unlike log and dump capture, an empty setting falls back to the user's Documents
            // folder.
            if (string.IsNullOrEmpty(Model.AccCaptureDir))
            {
                Model.AccCaptureDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }

            try
            {
                Directory.CreateDirectory(Model.AccCaptureDir);
            }
            catch (Exception)
            {
                Log.Error("Can't create directory");
                DialogPublisher.ShowError(StaticLoc.CreateDirFail);
                return;
            }

            // Shares the flag with log capture, so finishing either capture also ends a countdown
            // started by the other.
            _captureLogCompleted = false;

            try
            {
                Messenger.Instance.Send(CommandExecutionNotificationEventArgs.AccCapture(CaptureAccCommand));
                var captureTimeInSeconds = SettingsService.SettingsVault.AccCaptureTime;
                var captureTime = TimeSpan.FromSeconds(captureTimeInSeconds);

                Countdown(captureTime, cancellationToken);

                // The device is given the duration as well, but the local delay below decides when
                // StopCaptureAcc is sent.
                var startResult = await _commandExecutor.StartCaptureAcc(SettingsService.SettingsVault.AccCaptureTime, cancellationToken);
                if (startResult.IsFailure)
                {
                    DialogPublisher.ShowError(startResult.Error);
                    return;
                }

                // Cancellation during the wait is caught and logged so the stop command is still
                // sent.
                try
                {
                    await Task.Delay(captureTime, cancellationToken);
                }
                catch (Exception e)
                {
                    Log.Error(e, "Acc capture canceled");
                }

                // CancellationToken.None keeps an already cancelled token from skipping the stop
                // request.
                var stopResult = await _commandExecutor.StopCaptureAcc(CancellationToken.None);
                if (stopResult.IsFailure)
                {
                    DialogPublisher.ShowError(stopResult.Error);
                    return;
                }

                // Upload failure shows the fixed SaveAccDataFail message rather than the
                // executor's error text.
                Result<List<AccResult>> uploadResults = await _commandExecutor.UploadAccData(Model.AccCaptureDir, cancellationToken);
                if (uploadResults.IsFailure)
                {
                    DialogPublisher.ShowError(StaticLoc.SaveAccDataFail);
                    return;
                }

                Model.ShowAccOpen = true;

                DialogPublisher.HideAll();
            }
            finally
            {
                _captureLogCompleted = true;
            }
        }

        /// <summary>
        /// Flips the model state and caption of the dout with this id, then sends the matching
        /// command. An unknown id gives a null state, which matches no case, so nothing happens;
        /// the model changes before the command runs and keeps the new state whatever the command
        /// returns.
        /// </summary>
        private async Task OnToggleDoutState(int id, CancellationToken cancellationToken)
        {
            var dout = Model.Douts.FirstOrDefault(x => x.Id == id);
            switch (dout?.State)
            {
                case DoutState.ON:
                    dout.State = DoutState.OFF;
                    dout.StateCaption = StaticLoc.Off;
                    await _commandExecutor.ToggleOffDout(id, cancellationToken);
                    break;
                case DoutState.OFF:
                    dout.State = DoutState.ON;
                    dout.StateCaption = StaticLoc.On;
                    await _commandExecutor.ToggleOnDout(id, cancellationToken);
                    break;
            }
        }

        public WPF.Base.AsyncCommand<int> ToggleDoutStateAsyncCommand { get; }

        /// <summary>
        /// Each Open*Dir handler opens the directory the last capture of that kind stored in the
        /// model; before any capture it holds the model's initial value.
        /// </summary>
        private async Task OnOpenAccDir(CancellationToken cancellationToken)
        {
            _processService.OpenLocation(Model.AccCaptureDir);
        }

        private async Task OnOpenDumpDir(CancellationToken cancellationToken)
        {
            _processService.OpenLocation(Model.DumpCaptureDir);
        }

        private async Task OnOpenLogDir(CancellationToken cancellationToken)
        {
            _processService.OpenLocation(Model.LogCaptureDir);
        }

        private async Task OnAddRow(CancellationToken cancellationToken)
        {
            Model.LlsMeasurements.Add(new LlsMeasurement());
        }

        /// <summary>
        /// Resets to the same four empty rows the constructor creates.
        /// </summary>
        private async Task OnClearRows(CancellationToken cancellationToken)
        {
            Model.LlsMeasurements.Clear();
            Model.LlsMeasurements.Add(new LlsMeasurement());
            Model.LlsMeasurements.Add(new LlsMeasurement());
            Model.LlsMeasurements.Add(new LlsMeasurement());
            Model.LlsMeasurements.Add(new LlsMeasurement());
        }

        /// <summary>
        /// Removing from 4 rows leaves 3 and an empty row is appended; removing from 6 just leaves
        /// 5. A row not in the list is not removed, and nothing is added while the count is four or
        /// more.
        /// </summary>
        private async Task OnRemoveRow(LlsMeasurement llsMeasurement, CancellationToken cancellationToken)
        {
            Model.LlsMeasurements.Remove(llsMeasurement);
            if (Model.LlsMeasurements.Count < 4)
            {
                Model.LlsMeasurements.Add(new LlsMeasurement());
            }
        }

        /// <summary>
        /// Reads the selected sensor's current value from the IO status response into this row and
        /// refits the polynomial. Without a selected sensor it shows an error; if no entry matches
        /// and parses, it returns without changing anything.
        /// </summary>
        private async Task OnMeasureLlsCommand(LlsMeasurement llsMeasurement, CancellationToken cancellationToken)
        {
            if (Model.SelectedSensor == null)
            {
                DialogPublisher.ShowError(StaticLoc.LlsSensorUnselected);
                return;
            }

            var result = await _commandExecutor.OnGetIoStatus(cancellationToken);

            if(result.IsFailure)
            {
                Log.Error("Failed to get response: " + result.Error);
                DialogPublisher.ShowError(StaticLoc.GetDataFail);
                return;
            }
            
            var ioStatusResponses = result.Value
                .Where(responseValue => responseValue.Key != null)
                .Where(responseValue => responseValue.Value != null);
            
            foreach (var ioStatusResponse in ioStatusResponses)
            {
                // Keys are matched by their string form: a key whose text is 201 matches a sensor
                // with Id 201, and non-numeric keys are skipped.
                if (!int.TryParse(ioStatusResponse.Key.ToString(), out var key) || key != Model.SelectedSensor.Id)
                {
                    continue;
                }
                
                // Direct cast: an entry whose value is of another type makes this throw instead of
                // being skipped.
                var statusData = (StatusData)ioStatusResponse.Value;
                
                // double.TryParse without a culture argument uses the current culture, so the
                // decimal separator in the value's text must match it; unparseable values are
                // skipped.
                if(!double.TryParse(statusData.ConvertedValue.ToString(), out var llsMeasurementDeviceValue))
                {
                    continue;
                }
                
                // Only the first matching, parseable entry is used.
                llsMeasurement.DeviceValue = llsMeasurementDeviceValue;
                await OnCalculateLlsPolynom(cancellationToken);
                return;
            }
        }

        /// <summary>
        /// Fits the four coefficients from all rows in list order, passing user values as
        /// references and device values as measurements. When CalculatePolynomial reports failure,
        /// the previous coefficients stay on the model.
        /// </summary>
        private async Task OnCalculateLlsPolynom(CancellationToken cancellationToken)
        {
            double[] refValues = Model.LlsMeasurements.Select(x => x.UserValue).ToArray();
            double[] measuredValues = Model.LlsMeasurements.Select(x => x.DeviceValue).ToArray();

            var success = MathHelpers.CalculatePolynomial(refValues, measuredValues,
            out var a0Coefficient, out var a1Coefficient, out var a2Coefficient, out var a3Coefficient);

            if (!success)
            {
                return;
            }

            Model.A0Coefficient = a0Coefficient;
            Model.A1Coefficient = a1Coefficient;
            Model.A2Coefficient = a2Coefficient;
            Model.A3Coefficient = a3Coefficient;
        }

        /// <summary>
        /// Refits first so the exported coefficients match the current rows, or stay the last
        /// stored ones if the fit fails. The CSV holds four lines of coefficient name and value,
        /// two blank lines, then one user-value, device-value line per row, e.g. 10, 2.5; numbers
        /// follow the current culture's format.
        /// </summary>
        private async Task OnExportLlsDataCommand(CancellationToken cancellationToken)
        {
            await OnCalculateLlsPolynom(cancellationToken);

            var buffer = new StringBuilder();
            buffer.AppendLine($"a0, {Model.A0Coefficient}");
            buffer.AppendLine($"a1, {Model.A1Coefficient}");
            buffer.AppendLine($"a2, {Model.A2Coefficient}");
            buffer.AppendLine($"a3, {Model.A3Coefficient}");
            buffer.AppendLine();
            buffer.AppendLine();
            foreach (var measurement in Model.LlsMeasurements)
            {
                buffer.AppendLine($"{measurement.UserValue}, {measurement.DeviceValue}");
            }

            // The dialog opens in the application's base directory and offers only .csv; a
            // cancelled dialog returns without saving.
            var saveFileDialog = new SaveFileDialog
            {
                InitialDirectory = AppDomain.CurrentDomain.BaseDirectory,
                Filter = "CSV (*.csv)|*.csv"
            };

            var result = saveFileDialog.ShowDialog();
            if (result != true)
            {
                return;
            }

            if (!FileStore.Instance.Save(saveFileDialog.FileName, buffer))
            {
                DialogPublisher.ShowError(StaticLoc.SaveDataFail);
            }
        }

        private async Task OnCheckTsmConnection(CancellationToken cancellationToken)
        {
            // The result and the EcatSuccess text go to DialogPublisher.ShowResult.
            var result = await _commandExecutor.OnCheckTsmConnection(cancellationToken);
            DialogPublisher.ShowResult(result, StaticLoc.EcatSuccess);
        }

        /// <summary>
        /// Replaces the sensor list and keeps the selected index while it is still in range, else
        /// resets it to 0. With an old index of 3, a list of 3 sensors gives 0 and a list of 5
        /// keeps 3; an empty list also yields 0.
        /// </summary>
        public void UpdateLlsSensors(ICollection<LlsSensor> llsSensors)
        {
            var oldSelectedIndex = Model.SelectedSensorIndex;
            
            Model.LlsSensors = llsSensors;
            
            Model.SelectedSensorIndex = llsSensors.Count <= oldSelectedIndex
                ? 0
                : oldSelectedIndex;
        }
        
        public string TsmIridium
        {
            get => _tsmIridium;
            set
            {
                SetProperty(ref _tsmIridium, value);
            }
        }

        /// <summary>
        /// Bound commands created once in the constructor; each forwards to the On* handler of the
        /// same subject above.
        /// </summary>
        public AsyncCommand OpenLogDir { get; }
        public AsyncCommand OpenDumpDir { get; }
        public AsyncCommand OpenAccDir { get; }
        public AsyncCommand CaptureLogCommand { get; }
        public AsyncCommand CaptureDumpCommand { get; }
        public AsyncCommand CaptureAccCommand { get; }
        public AsyncCommand AddRow { get; }
        public AsyncCommand<LlsMeasurement> RemoveRow { get; }
        public AsyncCommand ClearRows { get; }
        public AsyncCommand<LlsMeasurement> MeasureLlsCommand { get; }
        public AsyncCommand CalculateLlsPolynom { get; }
        public AsyncCommand ExportLlsDataCommand { get; }
        public AsyncCommand CheckTsmConnection { get; }

    }
}
