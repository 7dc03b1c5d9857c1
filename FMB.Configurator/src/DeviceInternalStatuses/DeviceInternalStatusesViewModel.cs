/*
 * Drives the device status screen. A poll loop gathers several CommandExecutor replies into one
 * response list, IStatusMapper turns that list into grouped statuses, and the results are pushed
 * into Model and into the I/O, maintenance and TST100 lock child view models. A pass is skipped
 * while any maintenance capture command cannot run. The reset commands read the statuses again
 * right after a successful reset instead of waiting for the next poll. The HTML export works only
 * on the statuses stored by the last successful mapping.
 */
using System.Collections.ObjectModel;
using Configuration.Generator;
using Configuration.Generator.Shared.XmlModels;
using Configurator.Shared.Functional;
using FMB.Configurator.DeviceInternalStatuses.Douts;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using FMB.Configurator.DeviceInternalStatuses.TabControl.IoStatuses;
using FMB.Configurator.DeviceInternalStatuses.TabControl.Maintenance;
using FMB.Configurator.DeviceInternalStatuses.TabControl.Tst100Lock;
using FMB.Configurator.Services;
using FMB.Core;
using FMB.Core.Conventions;
using FMB.Core.Device;
using FMB.Core.EventMessenger;
using FMB.Core.Helpers.Enums;
using FMB.WpfCore.Interfaces;
using Microsoft.Win32;
using NLog;
using ResourcesLibrary;
using SerialPortWrapper;
using WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses
{
    /// <summary>
    /// The status screen of the connected device. While it is shown it reads the statuses every
    /// ScanPeriod (status data, extended data, I/O, OBD and LV-CAN replies), maps them and fills
    /// the tabs: overview, GSM with sockets, I/O, beacons, maintenance and TST100 locks. It also
    /// resets the SMS and data counters and exports the overview as an HTML report.
    /// </summary>
    public class DeviceInternalStatusesViewModel : ViewModelAbstract<DeviceInternalStatusesModel>
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private static readonly TimeSpan ScanPeriod = TimeSpan.FromSeconds(2);

        private readonly CommandExecutor _commandExecutor;
        private readonly IConfigurationProvider _configurationProvider;
        private readonly CurrentDevice _currentDevice;
        private readonly IStatusMapper _statusMapper;
        private DeviceInternalStatusesModel _model;

        public DeviceInternalStatusesViewModel(
            CurrentDevice currentDevice,
            CommandExecutor commandExecutor,
            IStatusMapper statusMapper,
            IConfigurationProvider configurationProvider,
            IoStatusesViewModel ioStatusesViewModel,
            MaintenanceViewModel maintenanceViewModel,
            Tst100LockViewModel tst100LockViewModel)
        {
            _currentDevice = currentDevice;
            _commandExecutor = commandExecutor;
            _statusMapper = statusMapper;
            _configurationProvider = configurationProvider;
            IoStatusesViewModel = ioStatusesViewModel;
            MaintenanceViewModel = maintenanceViewModel;
            Tst100LockViewModel = tst100LockViewModel;
            Model = new DeviceInternalStatusesModel();
            // Each reset command hands its CommandExecutor call to OnReset, so all four share the
            // result dialog and the refresh that follows it.
            ResetReceivedSmsCommand = new AsyncCommand(token => OnReset(_commandExecutor.OnResetReceivedSms, token));
            ResetSentSmsCommand = new AsyncCommand(token => OnReset(_commandExecutor.OnResetSentSms, token));
            ResetReceivedDataCommand = new AsyncCommand(token => OnReset(_commandExecutor.OnResetReceivedData, token));
            ResetSentDataCommand = new AsyncCommand(token => OnReset(_commandExecutor.OnResetSentData, token));
            ExportHtmlReportCommand = new AsyncCommand(OnExportHtmlReport);
        }

        public override sealed DeviceInternalStatusesModel Model
        {
            get => _model;
            set => SetProperty(ref _model, value);
        }

        public IoStatusesViewModel IoStatusesViewModel { get; }

        public MaintenanceViewModel MaintenanceViewModel { get; }

        public Tst100LockViewModel Tst100LockViewModel { get; }

        public AsyncCommand ResetReceivedSmsCommand { get; }

        public AsyncCommand ResetSentSmsCommand { get; }

        public AsyncCommand ResetReceivedDataCommand { get; }

        public AsyncCommand ResetSentDataCommand { get; }

        public AsyncCommand ExportHtmlReportCommand { get; }

        public override bool HaveInfiniteTask => true;

        public override void OnInit()
        {
            // Locks are loaded once when the screen is set up. Later polls only pass new lock
            // statuses to UpdateLockStatuses.
            Tst100LockViewModel.LoadLocks();
        }

        /// <summary>
        /// Polls until the screen is left. No poll is sent while a maintenance capture holds the
        /// link; a poll that fails is logged and the next one runs as usual.
        /// </summary>
        public override async Task InfiniteScan(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                // All three capture commands must answer CanExecute(null) with true. If any of
                // them answers false, this pass only waits, and the check is made again after
                // ScanPeriod.
                if (MaintenanceViewModel.CaptureLogCommand.CanExecute(null)
                    && MaintenanceViewModel.CaptureDumpCommand.CanExecute(null)
                    && MaintenanceViewModel.CaptureAccCommand.CanExecute(null))
                {
                    try
                    {
                        await RefreshStatuses(cancellationToken);
                    }
                    catch (Exception e) when (e is not OperationCanceledException)
                    {
                        // The filter lets an OperationCanceledException through. A cancel during a
                        // poll therefore leaves InfiniteScan with that exception rather than
                        // through the quiet return below.
                        Log.Error(e, "Statuses poll failed");
                    }
                }

                try
                {
                    // A cancel during the wait ends the loop with a normal return.
                    await Task.Delay(ScanPeriod, cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Builds one response list. The internal status reply is required, and the refresh ends if
        /// it fails. The extended data, I/O, OBD and LV-CAN replies are optional and are appended
        /// only when they succeed. Extended data is requested only when StatusProtocolFeatures
        /// includes it.
        /// </summary>
        private async Task RefreshStatuses(CancellationToken cancellationToken)
        {
            var internalStatuses = await _commandExecutor.OnGetInternalStatus(cancellationToken);
            if (internalStatuses.IsFailure)
            {
                Log.Warn($"Statuses were not read: {internalStatuses.Error}");
                return;
            }

            var response = new List<ResponseValue>(internalStatuses.Value);
            var features = _currentDevice.StatusProtocolFeatures;
            if (features.HasFlag(StatusProtocolFeatures.ExtendedStatusData))
            {
                Add(response, await _commandExecutor.OnGetExtendedStatusGroup(ExtendedStatusDataGroups.Data, cancellationToken));
            }

            Add(response, await _commandExecutor.OnGetIoStatus(cancellationToken));
            Add(response, await _commandExecutor.OnGetObdStatus(cancellationToken));
            Add(response, await _commandExecutor.OnGetLvcanStatus(cancellationToken));

            var configuration = _configurationProvider.Provide();
            // Without a configuration the I/O mapping gets an empty list. No configured I/O
            // elements are then shown, but the adapter, FMS and other fixed tables still map.
            var ioConfigurations = configuration.IsSuccess ? configuration.Value.IoConfigurations : new List<IoConfiguration>();
            // A null HardwareInfo counts as not containing the option, because the comparison with
            // true fails for null.
            var hardwareInfoContainsH3 = _currentDevice.HardwareInfo?.HardwareOptionValues.Contains("H3") == true;
            // Devices that take the DOUT toggle command (Maintenance) report their own set of
            // outputs.
            var mapped = _statusMapper.Map(response, ioConfigurations,
                features.HasFlag(StatusProtocolFeatures.Maintenance),
                hardwareInfoContainsH3,
                features.HasFlag(StatusProtocolFeatures.Tst100LockFunctionality));

            // Statuses the device did not send have no value and are left out of the overview.
            var statuses = new StatusesMapper(
                mapped.InternalStatuses.Where(x => x.Value.Value is not null).ToList(),
                mapped.IoStatuses.IoItemStatuses,
                mapped.IoStatuses.IoExternalStatuses,
                mapped.SocketsStatuses).GetStatuses();
            if (statuses.IsSuccess)
            {
                // Model.Statuses is replaced only on a successful mapping. A failed mapping leaves
                // the previous overview, and the export, on the last good data.
                Model.Statuses = statuses.Value;
                // GsmInfo is the first module whose header equals the localized GSM info caption,
                // or null when no such module was built.
                Model.GsmInfo = statuses.Value.Modules.FirstOrDefault(x => x.Header == StaticLoc.GSMInfo);
            }
            else
            {
                Log.Warn($"Statuses were not mapped: {statuses.Error}");
            }

            var ioStatuses = mapped.IoStatuses;
            // The I/O tab shows one flat list: configured elements first, then adapter, FMS and
            // tachograph values, in that order.
            IoStatusesViewModel.IoItemStatuses = ioStatuses.IoItemStatuses
                .Concat(ioStatuses.IoExternalStatuses)
                .Concat(ioStatuses.FmsIoStatuses)
                .Concat(ioStatuses.TachographIoStatuses)
                .ToList();
            Model.EcoDrivingStatuses = ioStatuses.FmsEcoDrivingStatuses;
            Model.EcoDrivingRangeStatuses = ioStatuses.FmsEcoDrivingRangeStatuses;
            Model.Beacons = mapped.BeaconsStatuses;
            Model.MaintenanceSupported = features.HasFlag(StatusProtocolFeatures.Maintenance);
            Model.Tst100LockSupported = features.HasFlag(StatusProtocolFeatures.Tst100LockFunctionality);

            UpdateDouts(mapped.DoutsStatuses);
            // The sensor list is replaced only when its sequence of ids changes, so the
            // maintenance tab keeps the same sensor objects from poll to poll.
            if (!MaintenanceViewModel.Model.LlsSensors.Select(x => x.Id).SequenceEqual(ioStatuses.LlsSensorsStatuses.Select(x => x.Id)))
            {
                MaintenanceViewModel.UpdateLlsSensors(ioStatuses.LlsSensorsStatuses);
            }

            if (Model.Tst100LockSupported)
            {
                Tst100LockViewModel.UpdateLockStatuses(ioStatuses.Tst100LockStatuses);
            }
        }

        /// <summary>
        /// A reply the device does not give (unsupported or failed) adds nothing.
        /// </summary>
        private static void Add(List<ResponseValue> response, Result<List<ResponseValue>> reply)
        {
            if (reply.IsSuccess)
            {
                response.AddRange(reply.Value);
            }
            else
            {
                Log.Debug($"Status reply skipped: {reply.Error}");
            }
        }

        /// <summary>
        /// The same outputs keep their objects, so the maintenance tab's list is not rebuilt on
        /// every poll.
        /// </summary>
        private void UpdateDouts(ICollection<Dout> douts)
        {
            var model = MaintenanceViewModel.Model;
            // Example: shown ids 1,2 and read ids 1,2 keep both objects and only copy State and
            // StateCaption. Read ids 1,2,3 replace the whole collection with a new
            // ObservableCollection.
            if (!model.Douts.Select(x => x.Id).SequenceEqual(douts.Select(x => x.Id)))
            {
                model.Douts = new ObservableCollection<Dout>(douts);
                return;
            }

            // Zip pairs the outputs by position. That matches them correctly here because the two
            // id sequences were just found equal.
            foreach (var (shown, read) in model.Douts.Zip(douts))
            {
                shown.State = read.State;
                shown.StateCaption = read.StateCaption;
            }
        }

        /// <summary>
        /// Shows the outcome of the reset. Only after a success are the statuses read again, under
        /// the command's own token, so the cleared counter appears at once.
        /// </summary>
        private async Task OnReset(Func<CancellationToken, Task<Result>> reset, CancellationToken cancellationToken)
        {
            var result = await reset(cancellationToken);
            DialogPublisher.ShowResult(result, StaticLoc.CommandSentSuccessfully);
            if (result.IsSuccess)
            {
                await RefreshStatuses(cancellationToken);
            }
        }

        private Task OnExportHtmlReport(CancellationToken cancellationToken)
        {
            // Model.Statuses stays null until a poll has mapped successfully, so exporting before
            // then shows an error instead of writing an empty report.
            if (Model.Statuses is null)
            {
                DialogPublisher.ShowError(StaticLoc.NothingToSave);
                return Task.CompletedTask;
            }

            // The default file name puts the device's IMEI before the localized word for statuses.
            var saveFileDialog = new SaveFileDialog
            {
                FileName = $"{_currentDevice.Imei} {StaticLoc.Statuses}.html",
                Filter = "HTML (*.html)|*.html"
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                var result = HtmlGeneratorService.CreateHtmlStatusReport(Model.Statuses, saveFileDialog.FileName);
                DialogPublisher.ShowResult(result, $"{System.IO.Path.GetFileName(saveFileDialog.FileName)} {StaticLoc.SuccessfullySaved}");
            }

            // The dialog and the write are synchronous, so an already completed task is returned
            // to fit AsyncCommand.
            return Task.CompletedTask;
        }
    }
}
