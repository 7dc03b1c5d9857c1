/*
 * The view model finds devices on serial and Bluetooth ports, connects to one chosen device and
 * disconnects it, keeping all state in its model. Finding devices is push-based: the refresh
 * command clears the model's list and asks both port managers to poll every port, and each
 * detection comes back through an OnDeviceDetected handler that adds an entry via AssignDevice.
 * Connecting picks the entry by port, sets the matching configuration, then connects through the
 * manager that fits the entry's connection type. The model's ConnectedDevice is shared by refresh,
 * connect and disconnect, and the first two always disconnect a connected device before doing
 * their own work.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FMB.Configurator.Events;
using FMB.Configurator.RS232;
using FMB.Configurator.RS232.ConnectionManagers;
using FMB.Configurator.RS232.Connection.Response;
using FMB.Configurator.RS232.SerialPortMonitoring;
using Jalterex.WPF.Base;
using UI.Core;
using System.Linq;
using FunctionalExtensions;
using log4net;

namespace FMB.Configurator.OnLineConfigurationSelector
{
    public class OnLineConfigurationSelectorViewModel : ViewModel
    {
        #region Logger

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Private members

        /// <summary>
        /// Backing field for the model; every command and handler reads ConnectedDevices and
        /// ConnectedDevice through the property.
        /// </summary>
        private OnLineConfigurationSelectorModel _onLineConfigurationSelectorModel;

        #endregion

        #region Events

        /// <summary>
        /// Starting with an empty handler means the event can be raised without a null check and
        /// raises no NullReferenceException when nothing has subscribed.
        /// </summary>
        public event OnlineConfigurationSelectorEventHandler OnOnlineConfigurationSelected = (param0, param1) => 
        {
            return;
        }
        ;
        /// <summary>
        /// Raised right after OnOnlineConfigurationSelected with the same device on connect, or
        /// with null on disconnect.
        /// </summary>
        public event ConnectedDeviceEventHandler OnDeviceConnected = (param0, param1) => 
        {
            return;
        }
        ;

        #endregion

        #region Properties

        /// <summary>
        /// Main model
        /// </summary>
        public OnLineConfigurationSelectorModel OnLineConfigurationSelectorModel
        {
            get
            { 
                return _onLineConfigurationSelectorModel;
            }
            set
            { 
                SetProperty(ref _onLineConfigurationSelectorModel, value);
            }
        }

        /// <summary>
        /// Refresh devices list event
        /// </summary>
        public AsyncCommand RefreshDevicesListAsyncCommand
        { 
            get;
            private set;
        }

        /// <summary>
        /// Connect event
        /// </summary>
        public AsyncCommand<string> ConnectAsyncCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Disconnect event
        /// </summary>
        public AsyncCommand DisconnectAsyncCommand
        { 
            get;
            private set;
        }

        #endregion

        #region Constructor

        public OnLineConfigurationSelectorViewModel()
        {
            // The model is created before the commands and subscriptions because every handler
            // reads it.
            OnLineConfigurationSelectorModel = new OnLineConfigurationSelectorModel();
        
            //Init events commands
            RefreshDevicesListAsyncCommand = new AsyncCommand(OnRefreshDevicesListAsyncCommand);
            // The command's string parameter is the port of the list entry to connect, matched
            // against ConnectedDevice.Port.
            ConnectAsyncCommand = new AsyncCommand<string>(OnConnectAsyncCommand);
            DisconnectAsyncCommand = new AsyncCommand(OnDisconnectAsyncCommand);

            //Event
            SerialPortManager.Current.OnDeviceDetected += SerialPortManager_OnDeviceDetected;
            // Detected devices reach the list only through these two handlers, not as return
            // values of the refresh command; both managers are shared instances reached through
            // Current.
            BlueToothManager.Current.OnDeviceDetected += BlueToothManager_OnDeviceDetected;
        }


        #endregion

        #region Events

        //Device detected
        private void SerialPortManager_OnDeviceDetected(object sender, DeviceDetectedEventArgs e)
        {
            //Get device configuration version
            AssignDevice(e.Port, e.DeviceInfo, ConnectionType.Com);
        }

        //Bluetooth device detected
        private void BlueToothManager_OnDeviceDetected(object sender, DeviceDetectedEventArgs e)
        {
            //Get device configuration version
            AssignDevice(e.Port, e.DeviceInfo, ConnectionType.BlueTooth);
        }

        #endregion

        #region Command Async implementation
        ///<summary>
        ///Refresh configuration devices event
        ///</summary>
        private async Task OnRefreshDevicesListAsyncCommand(CancellationToken token)
        {
            //If device already connected disable all User Interface
            if (OnLineConfigurationSelectorModel.ConnectedDevice != null && OnLineConfigurationSelectorModel.ConnectedDevice.Connected)
                await OnDisconnectAsyncCommand(token);

            // Checked again because the disconnect above can fail and leave Connected true, in
            // which case the list is kept and no rescan happens.
            if (OnLineConfigurationSelectorModel.ConnectedDevice == null || !OnLineConfigurationSelectorModel.ConnectedDevice.Connected)
            {
                //Rescan ports
                OnLineConfigurationSelectorModel.ConnectedDevices.Clear();

                //Spusti pro všechny porty
                var blueTooth = BlueToothManager.Current.GetStatusesFromAllPorts(token, 15000);

                // Both polls are started before either is awaited, so they run at the same time;
                // Bluetooth is given 15000 and serial ports 2000, and entries are added by the
                // detection handlers while they run.
                var comPorts = SerialPortManager.Current.GetStatusesFromAllPorts(token, 2000);

                await TaskEx.WhenAll(blueTooth, comPorts);
            }
            
        }

        /// <summary>
        /// Builds a list entry from a detection result, using the port both as Port and as the
        /// shown DeviceName; Supported and SupportedVersion come from the configuration lookup by
        /// configuration and hardware version.
        /// </summary>
        private void AssignDevice(string port, DeviceInfo deviceInfo, ConnectionType connectionType)
        {
            // Results without device info are dropped, so a port that answered nothing useful
            // never appears in the list.
            if (!deviceInfo.InfoAvaliable)
                return;

            //Get version
            var result = ConfigurationProvider.Instance.GetSupportedConfigurationVersion(deviceInfo.ConfigurationVersion, deviceInfo.HwVersion);

            // When the lookup fails, the entry is still added but with Supported false and
            // SupportedVersion set to an empty string.
            OnLineConfigurationSelectorModel.ConnectedDevices.Add(new ConnectedDevice
            {
                Port = port,
                DeviceName = port,
                HwVersion = deviceInfo.HwVersion,
                FirmwareVersion = deviceInfo.FirmwareVersion,
                ConfigurationVersion = deviceInfo.ConfigurationVersion,
                Imei = deviceInfo.Imei,
                ActiveSim = deviceInfo.ActiveSim,
                Sim1Status = (SimStatus)deviceInfo.Sim1Status,
                Sim2Status = (SimStatus)deviceInfo.Sim2Status,
                ActiveSimRetryLeft = deviceInfo.ActiveSimRetryLeft,
                InfoAvaliable = deviceInfo.InfoAvaliable,
                ErrorMessage = deviceInfo.ErrorMessage,

                //Support of configurator
                Supported = result.IsSuccess,
                SupportedVersion = result.IsSuccess ? result.Value : string.Empty,
                ConnectionType = connectionType
            });
        }

        ///<summary>
        ///Connect configuration event
        ///</summary>
        public async Task OnConnectAsyncCommand(string item, CancellationToken token)
        {
            //If device already connected disable all User Interface
            if (OnLineConfigurationSelectorModel.ConnectedDevice != null && OnLineConfigurationSelectorModel.ConnectedDevice.Connected)
                await OnDisconnectAsyncCommand(token);
            if (OnLineConfigurationSelectorModel.ConnectedDevice == null || !OnLineConfigurationSelectorModel.ConnectedDevice.Connected)
            {
                //Reset states
                OnLineConfigurationSelectorModel.ConnectedDevice = OnLineConfigurationSelectorModel.ConnectedDevices.First(x => x.Port == item);
                // ConnectedDevice is now the list entry whose Port equals item; First throws
                // InvalidOperationException when no entry matches, for example after a refresh has
                // cleared the list.
                OnLineConfigurationSelectorModel.ConnectedDevice.ShowError = false;
                // Both flags are cleared so only this attempt's outcome shows; the chain below
                // sets the configuration for SupportedVersion and HwVersion, connects with serial
                // and 2000 when ConnectionType is Com and with Bluetooth and 20000 otherwise, and
                // Ensure treats a reply whose InfoAvaliable is false as a failure.
                OnLineConfigurationSelectorModel.ConnectedDevice.ShowSuccess = false;

                //Set configuration and connect to device
                await ConfigurationProvider.Instance.SetCurrentConfigurationByVersion(OnLineConfigurationSelectorModel.ConnectedDevice.SupportedVersion, OnLineConfigurationSelectorModel.ConnectedDevice.HwVersion)
                    .OnSuccess(() => OnLineConfigurationSelectorModel.ConnectedDevice)
                    .Conditional(connectedDevice => connectedDevice.ConnectionType == ConnectionType.Com,
                        connectedDevice => ConnectionManagerBase<SerialPortManager>.Current.Connect(connectedDevice.Port, token, 2000),
                        connectedDevice => ConnectionManagerBase<BlueToothManager>.Current.Connect(connectedDevice.Port, token, 20000))
                    .Ensure(deviceInfo => deviceInfo.InfoAvaliable, "Failed to connect")
                    .OnSuccess(deviceInfo =>
                        {
                            // Connected is set only here, after the device replied with info;
                            // refresh, connect and disconnect all check this flag.
                            OnLineConfigurationSelectorModel.ConnectedDevice.Connected = true;
                            OnLineConfigurationSelectorModel.ConnectedDevice.ShowSuccess = true;
                            OnLineConfigurationSelectorModel.ConnectedDevice.SuccessMessage = "Device connected";
					
                            //Send event to parent window
                            OnOnlineConfigurationSelected(this, new OnlineConfigurationSelectorEventArgs(OnLineConfigurationSelectorModel.ConnectedDevice));

                            // Listeners receive the same ConnectedDevice instance through both
                            // events, OnOnlineConfigurationSelected first.
                            OnDeviceConnected(this, new ConnectedDeviceEventArgs(OnLineConfigurationSelectorModel.ConnectedDevice));
                        })
                    .OnFailure(() =>
                        {
                            // The failure branch of the chain; it replaces the ErrorMessage copied
                            // from the detection result in AssignDevice.
                            OnLineConfigurationSelectorModel.ConnectedDevice.Connected = false;
                            OnLineConfigurationSelectorModel.ConnectedDevice.ShowError = true;
                            OnLineConfigurationSelectorModel.ConnectedDevice.ErrorMessage = "Failed to connect";
                        });
            }
        }

        ///<summary>
        ///Disconnect configuration event
        ///</summary>
        public async Task OnDisconnectAsyncCommand(CancellationToken token)
        {
            // Null means no device was ever chosen, so nothing is disconnected and neither event
            // is raised.
            if (OnLineConfigurationSelectorModel.ConnectedDevice == null)
                return;

            //Reset states
            OnLineConfigurationSelectorModel.ConnectedDevice.ShowError = false;
            // Both flags are cleared so the message shown afterwards reflects only this
            // disconnect.
            OnLineConfigurationSelectorModel.ConnectedDevice.ShowSuccess = false;

            // The manager used must match the one that connected, so the choice follows the
            // entry's ConnectionType.
            switch (OnLineConfigurationSelectorModel.ConnectedDevice.ConnectionType)
            {
                case ConnectionType.Com :
                {
                    //Disconnect from serial port
                    await ConnectionManagerBase<SerialPortManager>.Current.Disconnect(token, 2000)
                        .OnSuccess(() =>
                            {
                                // Connected is cleared only on success; after a failed disconnect
                                // the entry stays connected, so connect and refresh skip their
                                // work.
                                OnLineConfigurationSelectorModel.ConnectedDevice.Connected = false;
                                OnLineConfigurationSelectorModel.ConnectedDevice.SuccessMessage = "Device disconnected";
                                OnLineConfigurationSelectorModel.ConnectedDevice.ShowSuccess = true;

                                //Send to parent window
                                OnOnlineConfigurationSelected(this, new OnlineConfigurationSelectorEventArgs(null));
                                // Null arguments tell listeners that no device is selected any
                                // more.
                                OnDeviceConnected(this, new ConnectedDeviceEventArgs(null));
                            })
                        .OnFailure(result =>
                            {
                                // Connected is left as it was, so the device still counts as
                                // connected.
                                OnLineConfigurationSelectorModel.ConnectedDevice.ErrorMessage = "Failed to disconnect";
                                OnLineConfigurationSelectorModel.ConnectedDevice.ShowError = true;
                            });
                    break;
                }
                // Bluetooth disconnects use the same 2000 as serial, unlike the 20000 used to
                // connect.
                case ConnectionType.BlueTooth:
                {
                    //Disconnect from bluetooth
                    await ConnectionManagerBase<BlueToothManager>.Current.Disconnect(token, 2000)
                        .OnSuccess(() =>
                            {
                                OnLineConfigurationSelectorModel.ConnectedDevice.Connected = false;
                                OnLineConfigurationSelectorModel.ConnectedDevice.SuccessMessage = "Device disconnected";
                                OnLineConfigurationSelectorModel.ConnectedDevice.ShowSuccess = true;

                                //Send to parent window
                                OnOnlineConfigurationSelected(this, new OnlineConfigurationSelectorEventArgs(null));
                                OnDeviceConnected(this, new ConnectedDeviceEventArgs(null));
                            })
                        .OnFailure(result =>
                            {
                                OnLineConfigurationSelectorModel.ConnectedDevice.ErrorMessage = "Failed to disconnect";
                                OnLineConfigurationSelectorModel.ConnectedDevice.ShowError = true;
                            });
                    break;
                }
            }
            
        }

        /// <summary>
        /// Passes a token that is never cancelled, so the disconnect runs to its own timeout.
        /// </summary>
        public async Task Stop()
        {
            await OnDisconnectAsyncCommand(default(CancellationToken));
        }

        #endregion

        #region Com port watching

        /// <summary>
        /// Acts only when a cable is unplugged; port names are compared in upper case, so "com3"
        /// matches "COM3".
        /// </summary>
        public async void CableStatusChanged(object sender, CableStateEventArgs args)
        {
            if (!args.CableConnected)
            {
                //find device
                var device = OnLineConfigurationSelectorModel.ConnectedDevices.FirstOrDefault(x => x.Port.ToUpper() == args.PortName.ToUpper());

                // The entry leaves the list whether or not it is the current device.
                if (device != null)
                    OnLineConfigurationSelectorModel.ConnectedDevices.Remove(device);

                 // ak je to current device 
                if (OnLineConfigurationSelectorModel.ConnectedDevice != null)
                {
                    //If Connected device was removed do disconnect
                    if (OnLineConfigurationSelectorModel.ConnectedDevice.Port.ToUpper() == args.PortName.ToUpper())
                    {
                        // Disconnect runs whenever the current device's port matches, even if its
                        // Connected flag is already false; a new CancellationToken cannot be
                        // cancelled.
                        await OnDisconnectAsyncCommand(new CancellationToken());
                    }
                }
            }
        }
        #endregion
    }
}
