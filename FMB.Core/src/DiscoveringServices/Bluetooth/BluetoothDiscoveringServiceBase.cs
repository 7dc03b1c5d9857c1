/*
 * Provides Bluetooth SPP discovery by checking once whether a radio is supported and creating the
 * device monitor only in that case. Start and stop are forwarded to the monitor, and discovery
 * returns its recently seen addresses, or an empty set when there is no monitor.
 */
using System.Diagnostics.CodeAnalysis;
using InTheHand.Net.Bluetooth;
using NLog;
using SerialPortWrapper;

namespace FMB.Core.DiscoveringServices.Bluetooth;

public sealed class BluetoothDiscoveringServiceBase : DiscoveringServiceBase
{
    private readonly BluetoothDeviceMonitor? _monitor;
    private bool? _isEnabled;

    public BluetoothDiscoveringServiceBase() : base(ConnectionType.BluetoothSpp)
    {
        _monitor = IsEnabled() ? new BluetoothDeviceMonitor() : null;
    }

    protected override bool IsEnabled()
    {
        // The first result is cached, so later calls reuse it instead of repeating the radio check
        // and its error logging.
        return _isEnabled ?? (_isEnabled = IsEnabledCore()).Value;
    }

    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    private bool IsEnabledCore()
    {
        try
        {
            return InTheHand.Net.Bluetooth.BluetoothRadio.IsSupported;
        }
        catch (Exception exception)
        {
            Log.Error(exception, "BluetoothDiscoveringService");
            return false;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        _monitor?.Resume();
    }

    protected override void OnStop()
    {
        _monitor?.Stop();
        base.OnStop();
    }

    protected override async ValueTask<HashSet<string>> DiscoverDeviceListCore(CancellationToken cancellationToken)
    {
        return await Task.Run(DiscoverDeviceList);
    }

    private HashSet<string> DiscoverDeviceList()
    {
        return _monitor?.Devices() ?? new HashSet<string>();
    }
}
