/*
 * Keeps the shared CurrentDevice's SIM states, PIN and PUK tries and authorization current by
 * reading device info through CommandExecutor on a fixed period. The loop ends when its token is
 * cancelled or when ScanRunning is set to false from outside, whichever comes first, and it always
 * clears ScanRunning on the way out.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FMB.Core;
using FMB.Core.Device;
using FMB.Core.Helpers;
using NLog;
using WPF.Base;

namespace FMB.Configurator.ConnectedDeviceStatus
{
    /// <summary>
    /// The status bar of the current device. While a device is online its info is read again
    /// every few seconds, so SIM and keyword states stay current; other jobs that need the link
    /// to themselves stop the scan through ScanRunning.
    /// </summary>
    public class ConnectedDeviceStatusViewModel : ViewModel
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private static readonly TimeSpan ScanPeriod = TimeSpan.FromSeconds(5);
        private readonly CommandExecutor _commandExecutor;
        private bool _scanRunning;

        public ConnectedDeviceStatusViewModel(CurrentDevice currentDevice, CommandExecutor commandExecutor)
        {
            CurrentDevice = currentDevice;
            _commandExecutor = commandExecutor;
        }

        public CurrentDevice CurrentDevice { get; }

        public bool ScanRunning
        {
            get => _scanRunning;
            set => SetProperty(ref _scanRunning, value);
        }

        /// <summary>
        /// Each pass waits first, so the first read goes out one ScanPeriod after the start. A
        /// cancel during the wait or during the read ends the loop quietly through the empty catch.
        /// </summary>
        public async Task InfiniteScan(CancellationToken cancellationToken)
        {
            ScanRunning = true;
            try
            {
                while (ScanRunning && !cancellationToken.IsCancellationRequested)
                {
                    await Task.Delay(ScanPeriod, cancellationToken);
                    // ScanRunning may have been cleared during the five-second wait. Checking it
                    // again stops a read from going out after the scan was told to stop.
                    if (!ScanRunning)
                    {
                        break;
                    }

                    var info = await _commandExecutor.OnGetDeviceInfo(cancellationToken);
                    if (info.IsFailure)
                    {
                        Log.Warn($"Device info was not read: {info.Error}");
                        // A failed read leaves the last known values in CurrentDevice, and the
                        // next period tries again.
                        continue;
                    }

                    CurrentDevice.ActiveSim = info.Value.ActiveSim;
                    CurrentDevice.Sim1Status = info.Value.Sim1Status.ToSimStatus();
                    CurrentDevice.Sim2Status = info.Value.Sim2Status.ToSimStatus();
                    CurrentDevice.ActiveSimPinRetryLeft = info.Value.ActiveSimPinRetryLeft;
                    CurrentDevice.ActiveSimPukRetryLeft = info.Value.ActiveSimPukRetryLeft;
                    CurrentDevice.Authorized = info.Value.Authorized;
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                ScanRunning = false;
            }
        }
    }
}
