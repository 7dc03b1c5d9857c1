/*
 * Runs a repeating Bluetooth inquiry and remembers when each matching device was last seen. Resume
 * starts an inquiry, and each completion starts the next one while the state is running. Stop only
 * clears that state, so the inquiry in flight finishes and the loop then ends. Progress and
 * completion results pass through Update, which filters them and merges them into a shared
 * address-to-time table under a lock. Devices reads from that table the addresses seen within the
 * last minute.
 */
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using NLog;
using System.Diagnostics;

namespace FMB.Core.DiscoveringServices.Bluetooth;

public sealed class BluetoothDeviceMonitor
{
    private const int STATE_RUNNING = 1;
    private const int STATE_STOPPED = 0;

    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    private readonly BluetoothComponent _component;
    /// <summary>
    /// Maps an address string to its last-seen UTC time, compared case-insensitively. It is shared
    /// between the event handlers and Devices, and guarded by lock(_entries).
    /// </summary>
    private readonly Dictionary<string, DateTime> _entries = new(StringComparer.OrdinalIgnoreCase);
    private readonly Stopwatch _stopwatch = new();
    private int _state;
    /// <summary>
    /// 1 while an inquiry is in flight, so Resume and Completed never start a second one.
    /// </summary>
    private int _inquiring;

    public BluetoothDeviceMonitor()
    {
        _component = new BluetoothComponent();
        _component.DiscoverDevicesProgress += OnDiscoverDevicesProgress;
        _component.DiscoverDevicesComplete += OnDiscoverDevicesComplete;
        _component.Disposed += OnDisposed;
    }

    public void Stop()
    {
        if (Interlocked.Exchange(ref _state, STATE_STOPPED) == STATE_RUNNING) Log.Info("Stopping ...");
    }

    public void Resume()
    {
        // Only the stopped-to-running transition proceeds. If the previous inquiry is still in
        // flight, the _inquiring guard skips the start, and Completed restarts the loop when that
        // inquiry ends.
        if (Interlocked.CompareExchange(ref _state, STATE_RUNNING, STATE_STOPPED) == STATE_STOPPED)
        {
            Log.Info("Resuming ...");
            if (Interlocked.CompareExchange(ref _inquiring, 1, 0) == 0) StartAsync();
        }
    }

    public HashSet<string> Devices()
    {
        // The cutoff is inclusive: an entry seen 60 seconds ago is returned, and one seen 61
        // seconds ago is not. The returned set is a fresh copy taken under the lock.
        var oneMinuteAgo = DateTime.UtcNow.AddMinutes(-1);

        lock (_entries)
        {
            var keys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var (key, value) in _entries)
            {
                if (oneMinuteAgo <= value)
                {
                    keys.Add(key);
                }
            }

            return keys;
        }
    }

    private void StartAsync()
    {
        _stopwatch.Restart();
        // Passes this as the user state, which the static handlers cast back from e.UserState to
        // reach the instance.
        _component.DiscoverDevicesAsync(255, true, false, false, true, this);
    }

    private static void OnDiscoverDevicesProgress(object? sender, DiscoverDevicesEventArgs e)
    {
        if (e.Error is { } error)
        {
            Error(error);
            return;
        }

        ((BluetoothDeviceMonitor)e.UserState).Update(e.Devices);
    }

    private static void OnDiscoverDevicesComplete(object? sender, DiscoverDevicesEventArgs e)
    {
        if (e.Error is { } error)
        {
            Error(error);
        }
        else
        {
            ((BluetoothDeviceMonitor)e.UserState).Update(e.Devices);
        }

        ((BluetoothDeviceMonitor)e.UserState).Completed();
    }

    private static void OnDisposed(object? sender, EventArgs e)
    {
        Log.Warn("Disposed");
    }

    private void Update(BluetoothDeviceInfo[]? devices)
    {
        if (devices is not { Length: > 0 }) return;

        var dateTimeNow = DateTime.UtcNow;

        var entries = devices
            .Where(x => x.Authenticated)
            .Where(x => x.ClassOfDevice.Service == (ServiceClass.Telephony | ServiceClass.Audio | ServiceClass.Positioning))
            .GroupBy(
                x => x.DeviceAddress.ToString(),
                x => x.LastSeen == DateTime.MinValue ? dateTimeNow : DateTime.SpecifyKind(x.LastSeen, DateTimeKind.Local).ToUniversalTime())
            .ToDictionary(x => x.Key, x => x.Max());

        if (entries.Count == 0) return;

        lock (_entries)
        {
            foreach (var x in entries)
            {
                _entries[x.Key] = x.Value;
            }
        }

        Log.Info(
            $"[{_stopwatch.Elapsed}] Devices: \n{string.Join("\n", entries.Select(e => $"  * {e.Key}: {e.Value:O}"))}");
    }

    private static void Error(Exception ex)
    {
        Log.Error(ex, "Error");
    }

    private void Completed()
    {
        Interlocked.Exchange(ref _inquiring, 0);
        // The guard is cleared first so that a restart can claim it. The CompareExchange on _state
        // with equal values acts as an atomic read, so a Stop during the inquiry makes it fail and
        // ends the loop.
        if (Interlocked.CompareExchange(ref _state, STATE_RUNNING, STATE_RUNNING) == STATE_RUNNING
            && Interlocked.CompareExchange(ref _inquiring, 1, 0) == 0) StartAsync();
    }
}
