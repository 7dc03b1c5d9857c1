/*
 * Exposes a device configuration screen to a WPF view, with status banners and commands that read,
 * store and reset the configuration on a connected device or move it to and from a file. Each
 * device command clears the banners and checks the connection type. It picks the shared serial or
 * Bluetooth connection manager, then chains steps through Result values so later steps see the
 * earlier ones' outcome. A PropertyVault built from the shared Model turns device parameters and
 * file contents into model values and back. EnableCommands and DisableCommands set
 * ConnectedDevice, which the device commands' CanExecute predicates check.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using FMB.Configurator.RS232.ConnectionManagers;
using FMB.Portation;
using FunctionalExtensions;
using log4net;
using Microsoft.Win32;
using SerialPortWrapper.Response;
using Jalterex.WPF.Base;
using UI.Core;

namespace FMB.Configurator.RS232
{
  public class SerialPortViewModel : ViewModel
  {
    /// <summary>
    /// The logger is named after this class and is used only when a device read fails.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Assigned only in the constructor that takes a Model; the parameterless constructor leaves it
    /// null, so every handler that touches the vault needs the Model constructor.
    /// </summary>
    private readonly PropertyVault _propertyVault;
    /// <summary>
    /// Null means no device. The device commands' CanExecute predicates test both this and its
    /// Connected flag.
    /// </summary>
    private ConnectedDevice _connectedDevice;
    /// <summary>
    /// Each banner has a visibility flag and a text. ResetStatus clears all of them together, and
    /// each handler sets at most one pair.
    /// </summary>
    private bool _showSuccess;
    private bool _showError;
    private bool _showInfo;
    private string _successMessage;
    private string _errorMessage;
    private string _infoMessage;

    /// <summary>
    /// Set once in the Model constructor. The vault and every handler read and write this same
    /// instance.
    /// </summary>
    public Model CommonModel { get; private set; }

    public ConnectedDevice ConnectedDevice
    {
      get { return _connectedDevice; }
      // The base class's SetProperty stores the value. The CanExecute predicates built in the
      // constructor read this property.
      set { SetProperty(ref _connectedDevice, value); }
    }

    public bool ShowSuccess
    {
      get { return _showSuccess; }
      set { SetProperty(ref _showSuccess, value); }
    }

    public bool ShowError
    {
      get { return _showError; }
      set { SetProperty(ref _showError, value); }
    }

    public bool ShowInfo
    {
      get { return _showInfo; }
      set { SetProperty(ref _showInfo, value); }
    }

    public string SuccessMessage
    {
      get { return _successMessage; }
      set { SetProperty(ref _successMessage, value); }
    }

    public string ErrorMessage
    {
      get { return _errorMessage; }
      set { SetProperty(ref _errorMessage, value); }
    }

    public string InfoMessage
    {
      get { return _infoMessage; }
      set { SetProperty(ref _infoMessage, value); }
    }

    /// <summary>
    /// The two device commands and the reset command have a CanExecute guard, while the two file
    /// commands are always available.
    /// </summary>
    public AsyncCommand ReadConfigurationAsyncCommand { get; private set; }

    public AsyncCommand StoreConfigurationAsyncCommand { get; private set; }

    public AsyncCommand ReadConfigurationFromFileAsyncCommand { get; private set; }

    public AsyncCommand StoreConfigurationToFileAsyncCommand { get; private set; }

    public AsyncCommand ResetToDefaultAsyncCommand { get; private set; }

    public RelayCommand ShowSimPinViewModelCommand { get; private set; }

    /// <summary>
    /// Clears all three banners so only the outcome of the latest action is shown.
    /// </summary>
    private void ResetStatus()
    {
      ShowSuccess = false;
      ShowError = false;
      ShowInfo = false;

      SuccessMessage = String.Empty;
      ErrorMessage = String.Empty;
      InfoMessage = String.Empty;
    }

    public SerialPortViewModel()
    {
      // The device commands can run only while a connected device is set. Their handlers read
      // ConnectedDevice.ConnectionType directly and rely on this guard.
      ReadConfigurationAsyncCommand = new AsyncCommand(OnReadConfigurationAsyncCommand, () => ConnectedDevice != null && ConnectedDevice.Connected);
      StoreConfigurationAsyncCommand = new AsyncCommand(OnStoreConfigurationAsyncCommand, () => ConnectedDevice != null && ConnectedDevice.Connected);
      // File commands need no device and stay available while disconnected.
      ReadConfigurationFromFileAsyncCommand = new AsyncCommand(OnReadConfigurationFromFileAsyncCommand);
      StoreConfigurationToFileAsyncCommand = new AsyncCommand(OnStoreConfigurationToFileAsyncCommand);
      // The reset command has the same connection guard as read and store, because its handler
      // also reads ConnectedDevice.ConnectionType.
      ResetToDefaultAsyncCommand = new AsyncCommand(OnResetToDefaultAsyncCommand, () => ConnectedDevice != null && ConnectedDevice.Connected);
      ShowSimPinViewModelCommand = new RelayCommand(OnShowSimPinViewModelCommand);
    }

    private void OnShowSimPinViewModelCommand()
    {
    }

    /// <summary>
    /// Setting ConnectedDevice is what enables the device commands, through their CanExecute
    /// predicates.
    /// </summary>
    public void EnableCommands(ConnectedDevice connectedDevice)
    {
      // Passing null here has the same effect as DisableCommands.
      ConnectedDevice = connectedDevice;
    }

    public void DisableCommands()
    {
      // Afterwards, every device predicate returns false, while the file commands stay enabled.
      ConnectedDevice = null;
    }

    /// <summary>
    /// The vault is built from the same model that the handlers read from and assign to.
    /// </summary>
    public SerialPortViewModel(Model commonModel)
      : this()
    {
      CommonModel = commonModel;
      // The vault is created after this() has run, so the commands already exist but cannot touch
      // the vault until this line completes.
      _propertyVault = new PropertyVault(CommonModel);
    }

    public async Task OnReadConfigurationAsyncCommand(CancellationToken token)
    {
      // Clearing the banners first means a failed read leaves them all hidden rather than showing
      // an older result.
      ResetStatus();

      // ConnectionType.Com selects the serial manager and every other type the Bluetooth one.
      // Read, store and reset all pass the same 15000 limit.
      await ConnectedDevice.ConnectionType.ToResult()
                .Conditional(
                    type => type == ConnectionType.Com,
                    type => Result.Ok((IConnectionManager)ConnectionManagerBase<SerialPortManager>.Current),
                    type => Result.Ok((IConnectionManager)ConnectionManagerBase<BlueToothManager>.Current))
                .OnSuccess(manager => manager.ReadConfiguration(token, 15000))
                .OnSuccess(parameters => _propertyVault.AssignParameters(CommonModel, parameters))
                .OnSuccess(() =>
                {
                  SuccessMessage = "Parameters loaded";
                  ShowSuccess = true;
                })
                .OnFailure(result => Log.ErrorFormat("Failed to load parameters : {0}", result.Error));
    }

    public async Task OnStoreConfigurationAsyncCommand(CancellationToken token)
    {
      // Banners are cleared before the change check, so "Nothing to save" replaces any older
      // message.
      ResetStatus();
      // With no changed entries the device is never contacted; the user sees an info notice
      // instead of an error.
      await _propertyVault.ResolveChanges(CommonModel).Ensure(propertyEntries => propertyEntries.Count > 0, "No changes found", () =>
      {
        InfoMessage = "Nothing to save";
        ShowInfo = true;
      })
      .OnSuccess(propertyEntries => ConnectedDevice.ConnectionType.ToResult()
          .Conditional(type => type == ConnectionType.Com, type => Result.Ok((IConnectionManager)ConnectionManagerBase<SerialPortManager>.Current), type => Result.Ok((IConnectionManager)ConnectionManagerBase<BlueToothManager>.Current))
          .OnSuccess(manager => manager.StoreConfiguration(propertyEntries, token, 15000).OnSuccess(() => _propertyVault.UpdateVault(propertyEntries))
                                                         .OnSuccess(() =>
                                                         {
                                                           SuccessMessage = "Parameters saved";
                                                           ShowSuccess = true;
                                                         })
                                                         .OnFailure(result =>
                                                         {
                                                           // Errors longer than 100 characters are cut to their
                                                           // first 100 and followed by " ..."; a 250-character
                                                           // error shows 100 characters plus the ellipsis,
                                                           // while one of 100 or fewer is shown whole.
                                                           ErrorMessage = $"Failed to save parameters : {(result.Error.Length > 100 ? result.Error.Substring(0, 100) : result.Error)} {(result.Error.Length > 100 ? "..." : string.Empty)}";
                                                           ShowError = true;
                                                         })));
    }

    private async Task OnResetToDefaultAsyncCommand(CancellationToken token)
    {
      ResetStatus();

      // This uses the same manager choice and the same 15000 limit as the read and store handlers.
      await ConnectedDevice.ConnectionType.ToResult()
                .Conditional(
                    type => type == ConnectionType.Com,
                    type => Result.Ok((IConnectionManager)ConnectionManagerBase<SerialPortManager>.Current),
                    type => Result.Ok((IConnectionManager)ConnectionManagerBase<BlueToothManager>.Current))
                .OnSuccess(manager => manager.ResetToDefault(token, 15000)
                                             .OnSuccess(() =>
                                             {
                                               SuccessMessage = "Reset succeded";
                                               ShowSuccess = true;
                                             })
                                             .OnFailure(result =>
                                             {
                                               ErrorMessage = "Reset failed";
                                               ShowError = true;
                                             })
                                             .OnSuccess(() => { OnReadConfigurationAsyncCommand(token); }));
    }
    
    /// <summary>
    /// The token is passed only to StartNew, and the dialog itself runs on the calling thread
    /// before any task starts.
    /// </summary>
    private async Task OnReadConfigurationFromFileAsyncCommand(CancellationToken arg)
    {
      // The dialog opens in the application's base directory and lists only .config files.
      var dialog = new OpenFileDialog
      {
        InitialDirectory = AppDomain.CurrentDomain.BaseDirectory,
        Filter = @"Configuration (*.config)|*.config"
      };

      bool? showDialog = dialog.ShowDialog();
      // ShowDialog returns false or null when the user cancels; nothing is loaded then.
      if (showDialog != null && (bool)showDialog)
      {
        // A file is applied only when its version equals the current configuration's version, so a
        // mismatched file changes no property. The token can only stop the task from starting.
        await Task.Factory.StartNew(() => ConfigurationProvider.Instance.Provide()
                                                               .OnSuccess(configuration => FileStore.Instance.XmlDeserialize<ConfigurationPortation>(dialog.FileName, true)
                                                                                                    .Ensure(portation => portation.Version == configuration.Version, "Invalid version")
                                                                                                    .OnSuccess(portation => _propertyVault.SetProperties(CommonModel, portation))), arg);
      }
    }

    private async Task OnStoreConfigurationToFileAsyncCommand(CancellationToken arg)
    {
      // Two formats are offered, and the saved file's extension later decides which writer is
      // used.
      var dialog = new SaveFileDialog
      {
        InitialDirectory = AppDomain.CurrentDomain.BaseDirectory,
        Filter = @"Configuration (*.config)|*.config|TCP (*.cfg)|*.cfg"
      };

      bool? showDialog = dialog.ShowDialog();
      if (showDialog != null && (bool)showDialog)
      {
        // The extension is the text after the last dot. For "settings.cfg" it is "cfg", and for
        // "a.b.config" it is "config".
        var extension = dialog.FileName.Substring(dialog.FileName.LastIndexOf(".") + 1);
        (await Task.Factory.StartNew(() => ConfigurationProvider.Instance.Provide()
                                                               .OnSuccess(configuration => _propertyVault.GetPropertyEntries(CommonModel)
                                                                                                         .OnSuccess(propertyEntries =>
                                                                                                         {
                                                                                                           // The current configuration's version is stamped
                                                                                                           // into the portation, which the file load handler
                                                                                                           // later compares against.
                                                                                                           var portation = new ConfigurationPortation { Version = configuration.Version };
                                                                                                           // One portation item is added per property entry,
                                                                                                           // keeping its Id. An empty entry list produces a
                                                                                                           // portation with only the version.
                                                                                                           foreach (var propertyEntry in propertyEntries)
                                                                                                           {
                                                                                                             // Values are written as their ToString text.
                                                                                                             portation.ConfigurationPortationItems.Add(new ConfigurationPortationItem { Id = propertyEntry.Id, Value = propertyEntry.Value.ToString() });
                                                                                                           }

                                                                                                           return portation;
                                                                                                         })
                                                                                                         .Conditional(portation => extension == "config", portation => FileStore.Instance.XmlSerialize(portation, dialog.FileName, true), portation => FileStore.Instance.SemiColonSeparated(portation, dialog.FileName, true))), arg))
          .OnFailure(result =>
          {
            ResetStatus();
            // The full error text is shown here, with none of the 100-character cut that the
            // device store handler applies.
            ErrorMessage = $"Failed to save configuration : {result.Error}";
            ShowError = true;
          });
      }
    }
  }
}
