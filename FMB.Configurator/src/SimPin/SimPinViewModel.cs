/*
 * Sends a SIM PIN to the device over its current link, then watches that SIM's status until the
 * PIN is accepted or rejected. The view passes a SIM selector string to the async command. The
 * handler picks the matching PIN from the model and sends it through the serial-port manager for a
 * COM link, or the Bluetooth manager otherwise. Every status it reads goes back into the model's
 * ConnectedDevice.
 */
using FMB.Configurator.RS232;
using FMB.Configurator.RS232.Connection.Response;
using FMB.Configurator.RS232.ConnectionManagers;
using FunctionalExtensions;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Teltonika.WPF.Base;
using DeviceInfo = FMB.Configurator.RS232.Connection.Response.DeviceInfo;

namespace FMB.Configurator.SimPin
{
    public class SimPinViewModel : ViewModel
    {
        private SimPinModel _simPinModel;
        public SimPinModel SimPinModel
        {
            get { return _simPinModel; }
            set { SetProperty(ref _simPinModel, value); }
        }

        public AsyncCommand<string> UpdateSimPinAsyncCommand { get; private set; }

        public SimPinViewModel()
        {
            SimPinModel = new SimPinModel();
            UpdateSimPinAsyncCommand = new AsyncCommand<string>(OnUpdateSimPinAsyncCommand);
        }

        /// <summary>
        /// Null is replaced by an empty device, so the command handler can always read
        /// ConnectionType.
        /// </summary>
        public void UpdateSimPinStatus(ConnectedDevice connectedDevice)
        {
            SimPinModel.ConnectedDevice = connectedDevice ?? new ConnectedDevice();
        }

        private async Task OnUpdateSimPinAsyncCommand(string sim, CancellationToken token)
        {
            // "0" picks the first PIN; any other string, not only "1", picks the second.
            var pin = sim == "0" ? SimPinModel.SimPin1 : SimPinModel.SimPin2;

            // A PIN of 0 counts as not entered, and nothing is sent.
            if (pin != 0)
            {
                // The PIN is sent as an invariant-culture string, so 1234 goes out as "1234"
                // whatever culture the settings applied.
                var setResult = await SimPinModel.ConnectedDevice
                    .ConnectionType.ToResult()
                    .Conditional(connectionType => connectionType == ConnectionType.Com,
                        connectionType => SerialPortManager.Current.SetSimPin(sim, pin.ToString(CultureInfo.InvariantCulture), token),
                        connectionType => BlueToothManager.Current.SetSimPin(sim, pin.ToString(CultureInfo.InvariantCulture), token));

                // If sending fails, statuses are read once to refresh the SIM state and retry
                // count, and polling is skipped. The read timeout is 2000 over serial and 20000
                // over Bluetooth.
                if (setResult.IsFailure)
                {
                    await SimPinModel.ConnectedDevice
                        .ConnectionType.ToResult()
                        .Conditional(connectionType => connectionType == ConnectionType.Com,
                            connectionType => SerialPortManager.Current.GetStatuses(token, 2000),
                            connectionType => BlueToothManager.Current.GetStatuses(token, 20000))
                        .OnSuccess(statuses =>
                        {
                            if (sim == "0")
                            {
                                SimPinModel.ConnectedDevice.Sim1Status = (SimStatus)statuses.Sim1Status;
                            }
                            else
                            {
                                SimPinModel.ConnectedDevice.Sim2Status = (SimStatus)statuses.Sim1Status;
                            }

                            SimPinModel.ConnectedDevice.ActiveSimRetryLeft = statuses.ActiveSimRetryLeft;
                        });
                    return;
                }

                // Polls up to 150 times with a 100 ms pause before each read, about 15 seconds
                // plus request time. Working ends the loop as success. PinNeed sets counter to
                // 150, ending it after this pass. Other statuses or failed reads keep polling.
                var simPinSet = false;
                var counter = 0;
                while (!simPinSet && counter < 150)
                {
                    counter += 1;
                    // The token passed here also cancels the pause.
                    await TaskEx.Delay(100, token);
                    await SimPinModel.ConnectedDevice
                        .ConnectionType.ToResult()
                        .Conditional(connectionType => connectionType == ConnectionType.Com,
                            connectionType => SerialPortManager.Current.GetStatuses(token, 2000),
                            connectionType => BlueToothManager.Current.GetStatuses(token, 20000))
                            .OnSuccess(statuses =>
                            {
                                if (sim == "0")
                                {
                                    SimPinModel.ConnectedDevice.Sim1Status = (SimStatus)statuses.Sim1Status;
                                    if (SimPinModel.ConnectedDevice.Sim1Status == SimStatus.Working)
                                        simPinSet = true;
                                    else if (SimPinModel.ConnectedDevice.Sim1Status == SimStatus.PinNeed)
                                        counter = 150;
                                }
                                else
                                {
                                    SimPinModel.ConnectedDevice.Sim2Status = (SimStatus)statuses.Sim1Status;
                                    if (SimPinModel.ConnectedDevice.Sim2Status == SimStatus.Working)
                                        simPinSet = true;
                                    else if (SimPinModel.ConnectedDevice.Sim2Status == SimStatus.PinNeed)
                                        counter = 150;
                                }

                                // The retry count is refreshed on every successful read, whatever
                                // status came back.
                                SimPinModel.ConnectedDevice.ActiveSimRetryLeft = statuses.ActiveSimRetryLeft;
                            });
                }
            }
        }
    }
}
