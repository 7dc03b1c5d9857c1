/*
 * Runs the maintenance jobs through the executor against the Tracker and Line fixtures. Each test
 * connects, arranges tracker contents or line faults, and runs one job. It then checks both the
 * returned result and the side effects: the files written to a temporary folder, the tracker's
 * logging and capture flags, and whether the link is free for the next request.
 */
using Xunit;

namespace FMB.Tests;

/// <summary>
/// Maintenance jobs: the log capture, the accelerometer capture and the listing of the crash dump
/// files.
/// </summary>
public class MaintenanceJobTests : DeviceJobTests
{
    [Fact]
    public async Task AccelerometerCaptureRecordsWhileRunningAndIsUploadedToAFile()
    {
        var directory = Directory.CreateTempSubdirectory().FullName;
        await ConnectAsync();

        var started = await Executor.StartCaptureAcc(10, None);
        for (short i = 0; i < 45; i++)
        {
            Tracker.Move(i, (short)-i, 1000);
        }

        var stopped = await Executor.StopCaptureAcc(None);
        // A move after stopping must not be recorded, so a count that stays at 45 shows the
        // capture really stopped.
        Tracker.Move(1, 1, 1);
        var samples = await Executor.UploadAccData(directory, None);

        Assert.True(started.IsSuccess && stopped.IsSuccess);
        Assert.Equal(45, samples.Value.Count);
        var lines = File.ReadAllLines(Directory.GetFiles(directory, "*Accelerometer.log").Single());
        Assert.Equal(45, lines.Length);
        // Each line is x;y;z of one move, so the moves at i = 0 and i = 44 pin down both ends and
        // their order.
        Assert.Equal(("0;0;1000", "44;-44;1000"), (lines[0], lines[^1]));
    }

    [Fact]
    public async Task LogCaptureReturnsTheWindowsLogAndSwitchesLoggingOff()
    {
        await ConnectAsync();

        var log = await Executor.CaptureLog(TimeSpan.FromMilliseconds(300), None);

        var lines = log.Value.ToString().Split('\r', StringSplitOptions.RemoveEmptyEntries);
        Assert.StartsWith("[LOG] line 1,", lines[0]);
        // Lines are numbered from 1, so a last number that equals the line count shows that none
        // were lost or repeated.
        Assert.StartsWith($"[LOG] line {lines.Length},", lines[^1]);
        Assert.False(Tracker.Logging);
    }

    [Fact]
    public async Task ARequestCancelledWhileTheLogCaptureRunsLeavesTheLinkToTheCapture()
    {
        await ConnectAsync();
        var window = TimeSpan.FromMilliseconds(500);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // This call is not awaited, so the device info requests below are sent while the capture
        // holds the link.
        var capture = Executor.CaptureLog(window, None);

        var cancelled = await Executor.OnGetDeviceInfo(new CancellationToken(true));
        var info = await Executor.OnGetDeviceInfo(None);

        // The next request waits until the capture gives the link back.
        Assert.True(cancelled.IsFailure && info.IsSuccess);
        Assert.True(clock.Elapsed >= window);
        Assert.True((await capture).IsSuccess);
    }

    [Fact]
    public async Task AccelerometerCaptureLongerThanItsMemoryDoesNotStart()
    {
        await ConnectAsync();

        // A value of 10 starts in the first test while 200 is refused here, and the refusal must
        // leave the tracker not capturing.
        var started = await Executor.StartCaptureAcc(200, None);

        Assert.Equal(ResourcesLibrary.StaticLoc.MemoryAllocateFail, started.Error);
        Assert.False(Tracker.AccCapturing);
    }

    [Fact]
    public async Task DumpStructureListsTheDumpFolderAndItsFiles()
    {
        foreach (var name in new[] { "core.bin", "log1.txt", "log2.txt" })
        {
            Tracker.Store($"/sys/dump/{name}", [1, 2, 3]);
        }

        // This file lies outside the dump folder and must not appear in the listing.
        Tracker.Store("/sys/other.bin", [4]);
        var manager = await ConnectManagerAsync();

        var structure = await manager.GetDumpFilesStructure(None);

        Assert.Equal("/sys/dump", structure.Value.RootDirectory);
        Assert.Equal(new[] { "core.bin", "log1.txt", "log2.txt" }, structure.Value.FileNames);
    }

    [Fact]
    public async Task DumpStructureFailsWhenAnAnnouncedFrameIsLost()
    {
        Tracker.Store("/sys/dump/a.bin", [1]);
        Tracker.Store("/sys/dump/b.bin", [1]);
        Tracker.Store("/sys/dump/c.bin", [1]);
        var directory = Directory.CreateTempSubdirectory().FullName;
        await ConnectAsync();
        Line.Spoil(2, lose: true);

        var captured = await Executor.CaptureDump(directory, None);

        Assert.Equal(ResourcesLibrary.StaticLoc.NoResponseFromDevice, captured.Error);
        // No file may be left behind when the transfer fails partway.
        Assert.Empty(Directory.GetFiles(directory));
    }
}
