/*
 * Coordinates the main window around one shared CurrentDevice. Port messages fill the device list.
 * Connecting sets the configuration, logs in, enters the SIM PIN and reads the parameters, then
 * starts the status scan and the device update service; disconnect and reboot stop them again.
 * Every change of CurrentDevice.ConfigurationType rebuilds the menu, and the selected menu item's
 * view model is started and stopped as screens change. Questions to the user go out as
 * notification messages, and the answer commands complete the task that AskForText waits on.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Configuration.Generator;
using Configurator.Shared.Functional;
using FMB.Configurator.Branding;
using FMB.Configurator.Events;
using FMB.Configurator.FloatingComponents;
using FMB.Configurator.Menu;
using FMB.Configurator.Startup;
using FMB.Core;
using FMB.Core.Communication;
using FMB.Core.Communication.Events.Notification;
using FMB.Core.Conventions;
using FMB.Core.Device;
using FMB.Core.Device.CurrentDeviceUpdateService;
using FMB.Core.Device.CurrentDeviceUpdateService.EventArgs;
using FMB.Core.DiscoveringServices.Bluetooth;
using FMB.Core.DiscoveringServices.Events;
using FMB.Core.DiscoveringServices.Serial;
using FMB.Core.EventMessenger;
using FMB.Core.Events;
using FMB.Core.Factory;
using FMB.Core.Helpers;
using FMB.Core.Helpers.Extensions;
using FMB.Core.SettingsService;
using FMB.Portation;
using FMB.WpfCore.Controls;
using FMB.WpfCore.Controls.DynamicTable.Presets;
using Microsoft.Win32;
using NLog;
using ResourcesLibrary;
using WPF.Base;

namespace FMB.Configurator
{
    /// <summary>
    /// The main window: the devices found on the ports, the current device's configuration menu
    /// and screen, the device and file commands, and the notifications every part of the program
    /// sends.
    /// </summary>
    public class MainWindowViewModel : ViewModel
    {
        /// <summary>
        /// One filter holding both extensions serves both the open and the save dialog.
        /// </summary>
        private const string ConfigurationFileFilter = "Configuration (*.cfg)|*.cfg|Configuration (*.config)|*.config";
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly IApplyBrand _applyBrand;
        private readonly CommandExecutor _commandExecutor;
        private readonly IConfigurationProvider _configurationProvider;
        private readonly ConnectedDeviceStatus.ConnectedDeviceStatusViewModel _connectedDeviceStatusViewModel;
        private readonly CurrentDevice _currentDevice;
        private readonly MenuGenerator _menuGenerator;
        private readonly IOpenConfiguration _openConfiguration;
        private int _captureTimeLeft;
        private NotificationEventArgs _notification;
        private string _notificationInput;
        private ConnectedDevice _selectedDevice;
        private MenuItem _selectedMenuItem;
        /// <summary>
        /// Token source of the status scan that OnConnect starts. It is replaced on each connect
        /// and cancelled by StopStatusScan.
        /// </summary>
        private CancellationTokenSource _statusScan;

        /// <summary>
        /// The discovery services and the device update service are taken only so that they are
        /// built: their constructors subscribe them to the messages that start and stop them.
        /// </summary>
        public MainWindowViewModel(CurrentDevice currentDevice, CommandExecutor commandExecutor, IConfigurationProvider configurationProvider,
            MenuGenerator menuGenerator, IOpenConfiguration openConfiguration, IApplyBrand applyBrand,
            ConnectedDeviceStatus.ConnectedDeviceStatusViewModel connectedDeviceStatusViewModel,
            SerialPortDiscoveringServiceBase serialPortDiscoveringService, BluetoothDiscoveringServiceBase bluetoothDiscoveringService,
            CurrentDeviceUpdateService currentDeviceUpdateService, PresetsViewModel presetsViewModel)
        {
            PresetsViewModel = presetsViewModel;
            _currentDevice = currentDevice;
            _commandExecutor = commandExecutor;
            _configurationProvider = configurationProvider;
            _menuGenerator = menuGenerator;
            _openConfiguration = openConfiguration;
            _applyBrand = applyBrand;
            _connectedDeviceStatusViewModel = connectedDeviceStatusViewModel;

            // The CanExecute conditions read CurrentDevice.Connected, so device commands are
            // offered only while connected, and connect only while not.
            ConnectAsyncCommand = new AsyncCommand(OnConnect, () => SelectedDevice != null && !_currentDevice.Connected);
            DisconnectAsyncCommand = new AsyncCommand(OnDisconnect, () => _currentDevice.Connected);
            ReadConfigurationAsyncCommand = new AsyncCommand(OnReadConfiguration, () => _currentDevice.Connected);
            WriteConfigurationAsyncCommand = new AsyncCommand(OnWriteConfiguration, () => _currentDevice.Connected);
            ResetToDefaultAsyncCommand = new AsyncCommand(OnResetToDefault, () => _currentDevice.Connected);
            RebootAsyncCommand = new AsyncCommand(OnReboot, () => _currentDevice.Connected);
            OpenConfigurationFileCommand = new RelayCommand(OnOpenConfigurationFile);
            // Saving needs an open configuration, online or offline.
            SaveConfigurationFileAsyncCommand = new AsyncCommand(OnSaveConfigurationFile, () => _currentDevice.ConfigurationType != ConfigurationType.NotSet);
            SelectOfflineConfigurationCommand = new RelayCommand<ExistingConfigurationVersion>(OnSelectOfflineConfiguration);
            ShowFloatingComponentCommand = new RelayCommand<FloatingComponentType>(type => Messenger.Instance.Send(new FloatingViewChangeEventArgs(type)));
            PositiveAnswerCommand = new RelayCommand(OnPositiveAnswer);
            NegativeAnswerCommand = new RelayCommand(OnNegativeAnswer);
            ExitCommand = new RelayCommand(() => Application.Current.Shutdown());

            // These subscriptions route port changes to the device list, every notification kind
            // to the single Notification property, and capture progress to CaptureTimeLeft.
            _currentDevice.PropertyChanged += OnCurrentDevicePropertyChanged;
            Messenger.Instance.Subscribe<PortChangedEventArgs>(GetType(), OnPortChanged);
            Messenger.Instance.Subscribe<MessageNotificationEventArgs>(GetType(), ShowNotification);
            Messenger.Instance.Subscribe<CallbackNotificationEventArgs>(GetType(), ShowNotification);
            Messenger.Instance.Subscribe<CommandExecutionNotificationEventArgs>(GetType(), ShowNotification);
            Messenger.Instance.Subscribe<HideNotificationEventArgs>(GetType(), _ => Notification = null);
            Messenger.Instance.Subscribe<CaptureLogEventArgs>(GetType(), args => CaptureTimeLeft = args.TimeLeft);
        }

        /// <summary>
        /// The presets panel that the tables of the generated screens open.
        /// </summary>
        public PresetsViewModel PresetsViewModel { get; }

        /// <summary>
        /// Devices found on the ports, with their info.
        /// </summary>
        public ObservableCollection<ConnectedDevice> Devices { get; } = new();

        public ConnectedDevice SelectedDevice
        {
            get => _selectedDevice;
            set => SetProperty(ref _selectedDevice, value);
        }

        public ObservableCollection<MenuItem> MenuItems { get; } = new();

        /// <summary>
        /// The open screen. The screen that is left is told to stop its work, the new one to start.
        /// </summary>
        public MenuItem SelectedMenuItem
        {
            get => _selectedMenuItem;
            set
            {
                // Cleanup runs on the old screen before the new value is stored, and init runs
                // after it. Setting the same item again also cleans it up and starts it again,
                // because both calls sit outside SetProperty.
                _selectedMenuItem?.ViewModel.OnChangeCleanup();
                SetProperty(ref _selectedMenuItem, value);
                _selectedMenuItem?.ViewModel.OnChangedInit();
            }
        }

        /// <summary>
        /// The configurations the brand has, to be opened without a device.
        /// </summary>
        public ObservableCollection<ExistingConfigurationVersion> OfflineConfigurations => new(_configurationProvider.ExistingConfigurationVersions);

        /// <summary>
        /// The notification shown over the window, or null.
        /// </summary>
        public NotificationEventArgs Notification
        {
            get => _notification;
            set
            {
                SetProperty(ref _notification, value);
                // Any new or cleared notification starts with an empty input, so text typed for
                // one question never carries over to the next.
                NotificationInput = string.Empty;
            }
        }

        /// <summary>
        /// The text typed into a notification that asks for one (keyword, PIN, activation code).
        /// </summary>
        public string NotificationInput
        {
            get => _notificationInput;
            set => SetProperty(ref _notificationInput, value);
        }

        /// <summary>
        /// The seconds left of a running log capture, shown on its notification.
        /// </summary>
        public int CaptureTimeLeft
        {
            get => _captureTimeLeft;
            set => SetProperty(ref _captureTimeLeft, value);
        }

        public AsyncCommand ConnectAsyncCommand { get; }
        public AsyncCommand DisconnectAsyncCommand { get; }
        public AsyncCommand ReadConfigurationAsyncCommand { get; }
        public AsyncCommand WriteConfigurationAsyncCommand { get; }
        public AsyncCommand ResetToDefaultAsyncCommand { get; }
        public AsyncCommand RebootAsyncCommand { get; }
        public RelayCommand OpenConfigurationFileCommand { get; }
        public AsyncCommand SaveConfigurationFileAsyncCommand { get; }
        public RelayCommand<ExistingConfigurationVersion> SelectOfflineConfigurationCommand { get; }
        public RelayCommand<FloatingComponentType> ShowFloatingComponentCommand { get; }
        public RelayCommand PositiveAnswerCommand { get; }
        public RelayCommand NegativeAnswerCommand { get; }
        public RelayCommand ExitCommand { get; }

        /// <summary>
        /// Runs once the window is shown: starts looking for devices and opens the configuration
        /// file the program was started with.
        /// </summary>
        public override void OnChangedInit()
        {
            Messenger.Instance.Send(DiscoveringServiceStateEventArgs.Run);

            // A null or empty path means the program was started without a file, and nothing is
            // opened.
            if (!string.IsNullOrEmpty(_applyBrand.ConfigurationFilePath))
            {
                _openConfiguration.OpenConfigurationFile(_applyBrand.ConfigurationFilePath, _currentDevice);
            }
        }

        /// <summary>
        /// Reads the info of a device on a new port and tells discovery whether a device answered.
        /// </summary>
        private async void OnPortChanged(PortChangedEventArgs args)
        {
            // As an async void message handler, this returns to the sender at the first await, and
            // the probe result is handled later.
            if (args.State == PortState.Removed)
            {
                // ToList copies the matches first, because removing items from Devices while
                // enumerating it would throw.
                foreach (var device in Devices.Where(x => x.Port == args.PortName).ToList())
                {
                    Devices.Remove(device);
                }

                return;
            }

            // CancellationToken.None: a port probe belongs to no command and cannot be cancelled
            // from here.
            var info = await _commandExecutor.OnGetDeviceInfoFromPort(args.PortName, args.ConnectionType, CancellationToken.None);
            if (info.IsFailure)
            {
                Log.Info($"No device on {args.PortName}: {info.Error}");
                // Every probe that is not a removal ends with exactly one of InvalidPortEventArgs
                // or OkPortEventArgs, which tell discovery how it went.
                Messenger.Instance.Send(new InvalidPortEventArgs(args.PortName, args.ConnectionType));
                return;
            }

            // FindConfiguration gives null when the brand has no fitting configuration, and the
            // device is still listed.
            Devices.Add(ConnectedDevice.Create(args.PortName, args.ConnectionType, info.Value, FindConfiguration(info.Value)));
            // The first device found becomes the selection only while nothing is selected; later
            // devices leave the choice alone.
            SelectedDevice ??= Devices[0];
            Messenger.Instance.Send(new OkPortEventArgs(args.PortName, args.ConnectionType));
        }

        /// <summary>
        /// The brand's configuration for the device's hardware, configuration version and spec.
        /// </summary>
        private ExistingConfigurationVersion FindConfiguration(DeviceInfo info) =>
            _configurationProvider.ExistingConfigurationVersions.FirstOrDefault(x =>
                x.HardwareVersion.Header == new HardwareVersion(info.HwVersion).Header
                && x.SoftwareVersion.IsEqual(info.ConfigurationVersion.ToString())
                && (x.Key?.SpecId ?? 1) == info.SpecId);

        /// <summary>
        /// Connects to the chosen device, logs in when its configuration is protected, opens its
        /// configuration and reads it.
        /// </summary>
        private async Task OnConnect(CancellationToken cancellationToken)
        {
            var device = SelectedDevice;
            // An unsupported device stops here, before any configuration is set or the link is
            // opened.
            if (!device.Supported)
            {
                DialogPublisher.ShowError($"{device.HardwareVersion?.Header} {device.ConfigurationVersion}: no configuration of this brand fits the device");
                return;
            }

            var configuration = _configurationProvider.SetCurrentConfigurationByIdentity(device.ConfigurationIdentity, device.FwHwFeatures, device.HardwareInfo, "");
            if (configuration.IsFailure)
            {
                DialogPublisher.ShowError(configuration.Error);
                return;
            }

            DialogPublisher.ShowProcessing(StaticLoc.Reading);
            _currentDevice.InitializeOnline(device);
            // Login is chained to the connect result, so a failure of either step ends up in
            // connected.
            var connected = await _commandExecutor.OnConnectAsyncCommand(cancellationToken)
                .OnSuccess(() => Login(cancellationToken));
            if (connected.IsFailure)
            {
                // On failure the link is closed again and the configuration type is set back to
                // not set before the error is shown.
                await _commandExecutor.OnDisconnectAsyncCommand(cancellationToken);
                _currentDevice.SetConfigurationTypeNotSet();
                DialogPublisher.ShowError(connected.Error);
                return;
            }

            // Connected is set before the PIN prompt and the read. A PIN that is skipped or fails
            // does not undo the connection.
            _currentDevice.Connected = true;
            await EnterSimPin(cancellationToken);
            _currentDevice.SetConfigurationTypeOnline();
            await OnReadConfiguration(cancellationToken);
            Messenger.Instance.Send(CurrentDeviceUpdateServiceHandlingStateChangedEventArgs.Run);
            _statusScan = new CancellationTokenSource();
            // The scan task is not awaited. It runs until StopStatusScan cancels this token or
            // clears ScanRunning, and each connect gets a fresh token source.
            _ = _connectedDeviceStatusViewModel.InfiniteScan(_statusScan.Token);
        }

        /// <summary>
        /// A device whose configuration is protected asks for its keyword until it is given or
        /// the user gives up; after a wrong one it says so, with the tries left. A device locked by
        /// wrong keywords first asks for its unlock code.
        /// </summary>
        private async Task<Result> Login(CancellationToken cancellationToken)
        {
            // The loop ends when the status read fails, when the configuration is not secured, or
            // when the device reports authorized. Each pass replaces status with the reply to the
            // latest unlock or keyword attempt.
            var status = await _commandExecutor.GetKeywordStatus(cancellationToken);
            while (status.IsSuccess && status.Value.IsSecured && !status.Value.IsAuthorized)
            {
                if (status.Value.IsLocked)
                {
                    var lockCode = await _commandExecutor.OnGetUnlockCode(_currentDevice.Port, cancellationToken);
                    // When the unlock code cannot be read, its error text is shown on the
                    // notification in place of the code.
                    var unlockCode = await AskForText((ok, cancel) => CallbackNotificationEventArgs.Unlock(lockCode.IsSuccess ? lockCode.Value : lockCode.Error, ok, cancel));
                    if (unlockCode == null)
                    {
                        return Result.Fail(StaticLoc.Locked);
                    }

                    status = await _commandExecutor.UnlockDevice(unlockCode, cancellationToken);
                    continue;
                }

                // The first prompt has an empty message. After a refused keyword, ResultSuccess is
                // false and the refusal text is shown.
                var keyword = await AskForText((ok, cancel) => CallbackNotificationEventArgs.Keyword(
                    status.Value.ResultSuccess ? string.Empty : status.Value.RefusedMessage, ok, cancel));
                if (keyword == null)
                {
                    return Result.Fail(StaticLoc.NewKeywordIsMissing);
                }

                status = await _commandExecutor.EnterKeyword(keyword, cancellationToken);
            }

            if (status.IsSuccess)
            {
                _currentDevice.Authorized = status.Value.IsAuthorized;
                _currentDevice.ConfigurationSecured = status.Value.IsSecured;
            }

            // Example: KeywordSupported false with a failed status read gives Ok. KeywordSupported
            // true with the same failure gives Fail with that read's error.
            return status.IsSuccess || !_currentDevice.KeywordSupported ? Result.Ok() : Result.Fail(status.Error);
        }

        /// <summary>
        /// A SIM that waits for its PIN asks for it until it works, the user gives up or no tries
        /// are left.
        /// </summary>
        private async Task EnterSimPin(CancellationToken cancellationToken)
        {
            var message = StaticLoc.NeedPin;
            // The status of SIM 1 is read again from the device after each try, so the loop ends
            // once that SIM no longer waits for a PIN.
            while (_currentDevice.Sim1Status == SimStatus.PinNeed)
            {
                var pin = await AskForText((ok, cancel) => CallbackNotificationEventArgs.Pin(message, ok, cancel));
                if (pin == null)
                {
                    return;
                }

                var entered = await _commandExecutor.OnSimPinOperationAsyncCommand(SimPinOperationCode.EnterPin, pin, string.Empty, cancellationToken);
                var info = await _commandExecutor.OnGetDeviceInfo(cancellationToken);
                if (entered.IsFailure || info.IsFailure)
                {
                    DialogPublisher.ShowError(entered.IsFailure ? entered.Error : info.Error);
                    return;
                }

                _currentDevice.Sim1Status = info.Value.Sim1Status.ToSimStatus();
                _currentDevice.ActiveSimPinRetryLeft = info.Value.ActiveSimPinRetryLeft;
                // The next prompt begins with the result text of the last try.
                message = $"{entered.Value.Result}. {StaticLoc.NeedPin}";
            }
        }

        /// <summary>
        /// Shows a notification that asks for a text; null when the user cancels it.
        /// </summary>
        private static Task<string> AskForText(Func<Action<string>, Action, CallbackNotificationEventArgs> notification)
        {
            // The task completes with the typed text, or with null on cancel. TrySetResult keeps a
            // second callback from throwing.
            var answer = new TaskCompletionSource<string>();
            Messenger.Instance.Send(notification(text => answer.TrySetResult(text), () => answer.TrySetResult(null)));
            return answer.Task;
        }

        /// <summary>
        /// A scan that a maintenance job restarted has no token of this view model, so ScanRunning
        /// stops it too.
        /// </summary>
        private void StopStatusScan()
        {
            _statusScan?.Cancel();
            _connectedDeviceStatusViewModel.ScanRunning = false;
        }

        private async Task OnDisconnect(CancellationToken cancellationToken)
        {
            // The scan and the update service are stopped first, so they stop sending to the
            // device before its link is closed.
            StopStatusScan();
            Messenger.Instance.Send(CurrentDeviceUpdateServiceHandlingStateChangedEventArgs.Stop);
            var result = await _commandExecutor.OnDisconnectAsyncCommand(cancellationToken);
            // Connected and the configuration type are reset even when the disconnect fails, so
            // the window always returns to the not-connected state.
            _currentDevice.Connected = false;
            _currentDevice.SetConfigurationTypeNotSet();
            if (result.IsFailure)
            {
                DialogPublisher.ShowError(result.Error);
            }
        }

        /// <summary>
        /// Reads the device's parameters into the screens. A configuration set to load from a file
        /// instead (Settings) takes that file's values.
        /// </summary>
        private async Task OnReadConfiguration(CancellationToken cancellationToken)
        {
            var configuration = _configurationProvider.Provide();
            // Without a configuration there are no custom settings, and the parameters are read
            // from the device.
            var customSettings = configuration.IsSuccess
                ? SettingsVault.GetCustomSetting(configuration.Value.Version, configuration.Value.HwVersion, configuration.Value.SpecId)
                : null;
            // A reload path whose file no longer exists falls back to reading from the device.
            if (customSettings?.LoadType == LoadType.LoadFromReload && File.Exists(customSettings.ReloadFilePath))
            {
                var path = customSettings.ReloadFilePath;
                // Example: a path ending in .config is read as XML, while .cfg or any other
                // extension is read as semicolon-separated text. The comparison is case-sensitive,
                // so .CONFIG also takes the semicolon path.
                var file = Path.GetExtension(path) == ".config"
                    ? FileStore.Instance.XmlDeserialize<ConfigurationPortation>(path, true)
                    : FileStore.Instance.SemiColonSeparatedDeserialize(path, true);
                DialogPublisher.ShowResult(file.OnSuccess(x => PropertyVault.Default.SetProperties(x)), StaticLoc.LoadSuccessful);
                return;
            }

            DialogPublisher.ShowProcessing(StaticLoc.Reading);
            var parameters = await _commandExecutor.OnReadConfigurationAsyncCommand(cancellationToken);
            if (parameters.IsFailure)
            {
                DialogPublisher.ShowError(parameters.Error);
                return;
            }

            // AreParametersLoaded is set only after the vault has taken the new values. A failed
            // read leaves it as it was.
            await PropertyVault.Default.UpdatePropertyVaultWithNewValues(parameters.Value);
            _currentDevice.AreParametersLoaded = true;
            DialogPublisher.HideAll();
        }

        /// <summary>
        /// Writes the changed parameters to the device and saves them there.
        /// </summary>
        private async Task OnWriteConfiguration(CancellationToken cancellationToken)
        {
            // An empty change set saves nothing and sends no command.
            var changes = PropertyVault.Default.ResolveChanges().Value;
            if (changes.Count == 0)
            {
                DialogPublisher.ShowInfo(StaticLoc.NothingToSave);
                return;
            }

            DialogPublisher.ShowProcessing(StaticLoc.Writing);
            var result = await _commandExecutor.OnStoreConfigurationAsyncCommand(changes, cancellationToken);
            if (result.IsSuccess)
            {
                // The vault is told about the written values only after the device accepted them.
                // After a failure it is left as it was.
                PropertyVault.Default.UpdateVault(changes);
            }

            DialogPublisher.ShowResult(result, StaticLoc.SuccessfullySaved);
        }

        private async Task OnResetToDefault(CancellationToken cancellationToken)
        {
            var result = await _commandExecutor.OnResetToDefaultAsyncCommand(cancellationToken);
            if (result.IsFailure)
            {
                DialogPublisher.ShowError(result.Error);
                return;
            }

            // The defaults the device now holds are read back at once, so the screens show them.
            await OnReadConfiguration(cancellationToken);
        }

        private async Task OnReboot(CancellationToken cancellationToken)
        {
            // As with disconnect, background reads stop first. The device is marked disconnected
            // only when the reboot command succeeded; after a failure Connected stays true.
            StopStatusScan();
            Messenger.Instance.Send(CurrentDeviceUpdateServiceHandlingStateChangedEventArgs.Stop);
            var result = await _commandExecutor.OnRebootAsyncCommand(cancellationToken);
            if (result.IsSuccess)
            {
                _currentDevice.Connected = false;
                _currentDevice.SetConfigurationTypeNotSet();
            }

            DialogPublisher.ShowResult(result, StaticLoc.CommandSentSuccessfully);
        }

        private void OnOpenConfigurationFile()
        {
            var dialog = new OpenFileDialog { Filter = ConfigurationFileFilter, InitialDirectory = SettingsVault.GetLastUsedSaveDir() };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // The chosen folder is remembered as the starting place for the next open or save
            // dialog.
            SettingsVault.SaveLastUsedSaveDir(Path.GetDirectoryName(dialog.FileName));
            _openConfiguration.OpenConfigurationFile(dialog.FileName, _currentDevice);
        }

        private async Task OnSaveConfigurationFile(CancellationToken cancellationToken)
        {
            var dialog = new SaveFileDialog { Filter = ConfigurationFileFilter, InitialDirectory = SettingsVault.GetLastUsedSaveDir() };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            SettingsVault.SaveLastUsedSaveDir(Path.GetDirectoryName(dialog.FileName));
            // The provider's current configuration result is passed to the file command as it is,
            // success or failure.
            var result = await _commandExecutor.OnStoreConfigurationToFileAsyncCommand(_configurationProvider.Provide(), dialog.FileName, cancellationToken);
            DialogPublisher.ShowResult(result, StaticLoc.SuccessfullySaved);
        }

        /// <summary>
        /// Opens a configuration of the brand without a device, with its default values; with none
        /// selected it does nothing.
        /// </summary>
        private void OnSelectOfflineConfiguration(ExistingConfigurationVersion configuration)
        {
            if (configuration == null)
            {
                return;
            }

            // The current device's features and hardware info are passed along, not those of a
            // listed device.
            var selected = _configurationProvider.SetCurrentConfigurationByIdentity(configuration.Identity, _currentDevice.FwHwFeatures, _currentDevice.HardwareInfo, "");
            if (selected.IsFailure)
            {
                DialogPublisher.ShowError(selected.Error);
                return;
            }

            // The provider's configuration was set above, before the type changes. This matters
            // because the menu built on that change reads it through Provide.
            _currentDevice.InitializeOffline(selected.Value);
            _currentDevice.SetConfigurationTypeOffline();
        }

        /// <summary>
        /// A new configuration (online or offline) gets its menu; without one the menu is empty.
        /// </summary>
        private void OnCurrentDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(CurrentDevice.ConfigurationType))
            {
                return;
            }

            // Clearing SelectedMenuItem first lets the old screen clean up before the menu is
            // cleared. Afterwards the first new item, if there is one, is opened.
            SelectedMenuItem = null;
            MenuItems.Clear();
            if (_currentDevice.ConfigurationType is ConfigurationType.Online or ConfigurationType.Offline)
            {
                // If Provide fails the menu stays empty and SelectedMenuItem stays null.
                _configurationProvider.Provide().OnSuccess(configuration =>
                {
                    foreach (var menuItem in _menuGenerator.Generate(configuration))
                    {
                        MenuItems.Add(menuItem);
                    }
                });
                SelectedMenuItem = MenuItems.FirstOrDefault();
            }
        }

        private void ShowNotification(NotificationEventArgs notification) => Notification = notification;

        private void OnPositiveAnswer()
        {
            var notification = Notification as CallbackNotificationEventArgs;
            // The input and the callback are taken before Notification is cleared, because
            // clearing it also empties NotificationInput.
            var input = NotificationInput;
            Notification = null;
            notification?.PositiveCallback?.Invoke(input);
        }

        private void OnNegativeAnswer()
        {
            var notification = Notification as CallbackNotificationEventArgs;
            Notification = null;
            // A plain message is not a CallbackNotificationEventArgs, so answering it only closes
            // it.
            notification?.NegativeCallback?.Invoke();
        }
    }
}
