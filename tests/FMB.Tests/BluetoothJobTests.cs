/*
 * Each test fills the tracker's lists of devices in range, connects, runs the executor's Bluetooth
 * jobs one after another, and only then checks the typed replies. The order of the jobs matters
 * because each reply reflects the tracker's state when its job ran, such as the scan running
 * before StopScan and stopped after it.
 */
using FMB.Core.Communication;
using FmbDevice;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// The tracker's Bluetooth radio: scan, pairing and paired list (text commands), and the low
/// energy scan (advanced frames).
/// </summary>
public class BluetoothJobTests : DeviceJobTests
{
    [Fact]
    public async Task ScanFindsDevicesThatPairWithTheirPin()
    {
        // Each entry is an address, a name and the PIN it pairs with. The second entry has no
        // name, so the discovered list shows it under its address.
        Tracker.BluetoothDevicesInRange.AddRange([new("A0B1C2D3E4F5", "Headset", "0000"), new("112233445566", "", "1234")]);
        await ConnectAsync();

        var discoverable = await Executor.EnableDiscoverable(None);
        var started = await Executor.StartScan(None);
        var running = await Executor.GetScanState(None);
        var discovered = await Executor.GetDiscoveredList(None);
        await Executor.StopScan(None);
        var stopped = await Executor.GetScanState(None);
        var pairing = await Executor.StartPairing("112233445566", None);
        var waiting = await Executor.GetPairingStatus(None);
        var wrongPin = await Executor.EnterPin("9999", None);
        // The wrong PIN failed, so pairing is started again before the right PIN is entered.
        await Executor.StartPairing("112233445566", None);
        var rightPin = await Executor.EnterPin("1234", None);
        var paired = await Executor.GetPairedList(None);
        await Executor.ClearPairedByAddress("112233445566", None);
        var cleared = await Executor.GetPairedList(None);

        Assert.True(((BluetoothControlInfoDefault)discoverable.Value).Success && Tracker.BluetoothDiscoverable);
        Assert.True(((BluetoothControlInfoDefault)started.Value).Success);
        Assert.Equal((true, false), (((BluetoothControlInfoScanState)running.Value).Running, ((BluetoothControlInfoScanState)stopped.Value).Running));
        Assert.Equal(new Dictionary<string, string> { { "A0B1C2D3E4F5", "Headset" }, { "112233445566", "112233445566" } },
            ((BluetoothControlInfoDevList)discovered.Value).List);
        Assert.True(((BluetoothControlInfoDefault)pairing.Value).Success);
        Assert.Equal(1, ((BluetoothControlInfoPairingState)waiting.Value).State);
        Assert.Equal((false, true), (((BluetoothControlInfoDefault)wrongPin.Value).Success, ((BluetoothControlInfoDefault)rightPin.Value).Success));
        // Only the device that paired with the right PIN is listed, and clearing it by address
        // leaves the list empty.
        Assert.Equal(new[] { "112233445566" }, ((BluetoothControlInfoDevList)paired.Value).List.Keys);
        Assert.Empty(((BluetoothControlInfoDevList)cleared.Value).List);
    }

    [Fact]
    public async Task LowEnergyScanListsDevicesAndTheirServices()
    {
        byte[] sensor = [0xC1, 0x22, 0x33, 0x44, 0x55, 0x66];
        // Each entry is a six-byte address, a name, a signal strength and its service ids; the
        // beacon offers no services.
        Tracker.BleDevicesInRange.AddRange(
        [
            new(sensor, "EYE SENSOR", -70, ["180F", "181A"]),
            new([0xD1, 0, 0, 0, 0, 2], "Beacon", -88, [])
        ]);
        await ConnectAsync();

        var devices = await Executor.DiscoverBleDevices(None);
        var services = await Executor.GetBleServices(sensor, None);
        // After Line.Spoil(2) the next scan still succeeds, but the last assertion shows it
        // without the sensor while the beacon is still reported.
        Line.Spoil(2);
        var withBadFrame = await Executor.DiscoverBleDevices(None);

        // The results come back as one flat sequence: address, name and signal as sbyte for each
        // device, in the order the devices were added.
        Assert.Equal(new object[] { sensor, "EYE SENSOR", (sbyte)-70, new byte[] { 0xD1, 0, 0, 0, 0, 2 }, "Beacon", (sbyte)-88 },
            devices.Value.Select(x => x.Value));
        Assert.Equal(new object[] { "180F", "181A" }, services.Value.Select(x => x.Value));
        Assert.Equal(new object[] { new byte[] { 0xD1, 0, 0, 0, 0, 2 }, "Beacon", (sbyte)-88 }, withBadFrame.Value.Select(x => x.Value));
    }
}
