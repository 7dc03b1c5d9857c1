/*
 * Runs a repeating device scan for one connection type and reconciles each result with a set of
 * addresses already confirmed as good. A Run message from the messenger starts the scan loop and a
 * Stop message cancels it. Each pass asks the subclass for the current addresses, announces the
 * ones that disappeared, and then announces each new one in turn, waiting until an OK or Invalid
 * report for this connection type ends that check. Those reports also add to or remove from the
 * confirmed set, which the loop and the handlers share under a lock on the set itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FMB.Core.DiscoveringServices.Events;
using FMB.Core.EventMessenger;
using FMB.Core.Helpers;
using NLog;
using SerialPortWrapper;

namespace FMB.Core.DiscoveringServices
{
    public abstract class DiscoveringServiceBase
    {
        /// <summary>
        /// Holds the addresses confirmed by OK reports. Every read and write takes a lock on this
        /// set, because the scan loop and the report handlers may run on different threads.
        /// </summary>
        private readonly HashSet<string> _activeAddresses = new();
        private readonly ConnectionType _connectionType;
        private readonly AsyncSemaphore _semaphore = new();
        protected readonly Logger Log;
        /// <summary>
        /// Non-null while a Run is in progress. Run installs it only if it is null, and Stop swaps
        /// it back to null.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Set only while one device check is waiting, so the report handlers have a source to
        /// complete.
        /// </summary>
        private TaskCompletionSource<bool> _deviceCheckCompletionSource;

        /// <summary>
        /// Messenger.Instance must already be initialized, or this throws
        /// InvalidOperationException. Subscriptions use the runtime type as the key, so all
        /// instances of one subclass share a single subscriber key.
        /// </summary>
        protected DiscoveringServiceBase(ConnectionType connectionType)
        {
            _connectionType = connectionType;
            var self = GetType();
            Log = LogManager.GetCurrentClassLogger();

            Messenger.Instance.Subscribe<DiscoveringServiceStateEventArgs>(self, OnDiscoveringServiceStateChanged);
            Messenger.Instance.Subscribe<OkPortEventArgs>(self, OnOkAddress);
            Messenger.Instance.Subscribe<InvalidPortEventArgs>(self, OnInvalidAddress);
        }

        /// <summary>
        /// A subclass returning false makes Run messages only log a warning and start nothing.
        /// </summary>
        protected virtual bool IsEnabled() => true;

        private async void OnDiscoveringServiceStateChanged(DiscoveringServiceStateEventArgs e)
        {
            switch (e.State)
            {
            case DiscoveringServiceState.Run:
                if (!IsEnabled())
                {
                    Log.Warn($"{this._connectionType} connection is disabled");
                    return;
                }

                var cts = new CancellationTokenSource();
                if (Interlocked.CompareExchange(ref this._cancellationTokenSource, cts, null) != null)
                {
                    // Running service already
                    return;
                }

                try
                {
                    await InfiniteDiscovering(cts.Token);
                }
                catch (OperationCanceledException)
                {
                    Log.Error("OnDiscoveringServiceStateChanged.OperationCanceledException");
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "OnDiscoveringServiceStateChanged(...)");
                }
                // Clears the field only if it still holds this run's source, so a source already
                // taken by Stop, or installed by a later Run, is left alone.
                Interlocked.CompareExchange(ref this._cancellationTokenSource, null, cts);
                return;

            case DiscoveringServiceState.Stop:
                // Taking and nulling the source in one step means repeated Stop messages cancel at
                // most once. A Run that arrives before the old loop has released the semaphore
                // only gets the warning in InfiniteDiscovering.
                var cancellationTokenSource = Interlocked.Exchange(ref this._cancellationTokenSource, null);
                if (cancellationTokenSource is not null)
                {
                    await cancellationTokenSource.CancelAsync();
                }
                return;
            }
        }

        private async ValueTask<HashSet<string>> DiscoverDeviceList(CancellationToken cancellationToken)
        {
            var sw = Stopwatch.StartNew();
            // Stays -1 when the subclass throws, so the log in finally then reports -1 devices.
            var count = -1;
            try
            {
                var devices = await DiscoverDeviceListCore(cancellationToken).ConfigureAwait(false);
                count = devices.Count;
                return devices;
            }
            finally
            {
                sw.Stop();
                Log.Info($"{GetType().Name} [{sw.Elapsed}] Discovered {count} devices.");
            }
        }

        protected abstract ValueTask<HashSet<string>> DiscoverDeviceListCore(CancellationToken cancellationToken);

        private async Task InfiniteDiscovering(CancellationToken cancellationToken)
        {
            // A false result returns before the try block, so OnStart, OnStop and Release are all
            // skipped.
            if (!_semaphore.TryWait())
            {
                Log.Warn("InfiniteDiscovering already running.");
                return;
            }

            try
            {
                // An OperationCanceledException thrown here or by the check after discovery is not
                // caught in this method. The finally block still runs, and the exception reaches
                // the handler in OnDiscoveringServiceStateChanged.
                cancellationToken.ThrowIfCancellationRequested();

                OnStart();

                while (!cancellationToken.IsCancellationRequested)
                {
                    var currentDevices = await this.DiscoverDeviceList(cancellationToken);
                    cancellationToken.ThrowIfCancellationRequested();

                    var deviceRemoved = new HashSet<string>();
                    var deviceToCheck = new HashSet<string>();

                    // Example: confirmed {COM3, COM4} and current {COM4, COM5} give removed {COM3}
                    // and to-check {COM5}, and leave {COM4} confirmed. COM5 joins the set only
                    // when an OK report arrives.
                    lock (_activeAddresses)
                    {
                        deviceRemoved.UnionWith(_activeAddresses.Except(currentDevices));
                        deviceToCheck.UnionWith(currentDevices.Except(_activeAddresses));
                        _activeAddresses.ExceptWith(deviceRemoved);
                    }

                    // Removal messages are sent after the lock is released, so no handler runs
                    // while it is held.
                    foreach (var device in deviceRemoved)
                    {
                        Messenger.Instance.Send(new PortChangedEventArgs(device, PortState.Removed, this._connectionType));
                        Log.Debug($"Address {device} removed");
                    }

                    // Check all available ports
                    foreach (var device in deviceToCheck)
                    {
                        // Checks run one after another; the next device is announced only after
                        // the previous one got its report.
                        await CheckDeviceAsync(device);
                    }

                    // Cancellation during this 5-second pause throws TaskCanceledException, which
                    // is caught below as a normal stop.
                    await Task.Delay(5000, cancellationToken);
                }

                return;
            }
            catch (TaskCanceledException)
            {
                Log.Info("Device scan was cancelled.");
                return;
            }
            finally
            {
                OnStop();
                _semaphore.Release();
                Log.Debug("Device scan was completed.");
            }
        }

        /// <summary>
        /// An override that skips the base call prevents the Running message from being sent.
        /// </summary>
        protected virtual void OnStart()
        {
            Messenger.Instance.Send(new DiscoveringEventArgs(_connectionType,  DiscoveringState.Running));
        }

        protected virtual void OnStop()
        {
            Messenger.Instance.Send(new DiscoveringEventArgs(_connectionType, DiscoveringState.Stopped));
        }

        private async Task CheckDeviceAsync(string device)
        {
            var sw = Stopwatch.StartNew();

            // An OK report may have confirmed the address since the diff was taken; in that case
            // no check is announced.
            lock (_activeAddresses)
            {
                if (_activeAddresses.Contains(device))
                {
                    return;
                }
            }

            Log.Debug($"Next address: {device}");
            var taskCompletionSource = new TaskCompletionSource<bool>();
            // The source is stored before Arrived is sent because Send runs handlers inline when
            // called on the dispatcher thread. A reply sent during that dispatch would otherwise
            // find no source to complete.
            _deviceCheckCompletionSource = taskCompletionSource;
            Messenger.Instance.Send(new PortChangedEventArgs(device, PortState.Arrived, this._connectionType));
            // The bool result is not read, so either kind of report ends the wait. No token is
            // passed, so Stop does not end it.
            await taskCompletionSource.Task.ConfigureAwait(false);
            _deviceCheckCompletionSource = null;

            sw.Stop();
            Log.Info($"[{sw.Elapsed}] Checked device: {device}");
        }

        private void OnOkAddress(OkPortEventArgs e)
        {
            // Reports for other connection types are ignored.
            if (e.ConnectionType != _connectionType)
            {
                return;
            }

            Log.Info("Good address reported: " + e.PortName);
            bool added;
            lock (_activeAddresses)
            {
                // Add returns false for an address that is already confirmed, which skips the
                // second log line.
                added = _activeAddresses.Add(e.PortName);
            }

            if (added)
            {
                Log.Info("Good address added: " + e.PortName);
            }

            // Does nothing when no check is in progress, since the field is null then.
            _deviceCheckCompletionSource?.TrySetResult(true);
        }

        private void OnInvalidAddress(InvalidPortEventArgs e)
        {
            if (e.ConnectionType != _connectionType)
            {
                return;
            }

            Log.Info("Invalid address reported: " + e.PortName);
            bool removed;
            lock (_activeAddresses)
            {
                removed = _activeAddresses.Remove(e.PortName);
            }

            if (removed)
            {
                Log.Info("Invalid address removed: " + e.PortName);
            }

            // The pending check ends here, whatever port the report names. TrySetResult makes any
            // further report for the same check a no-op.
            _deviceCheckCompletionSource?.TrySetResult(false);
        }
    }
}
