// Stand-in for an FMB GPS tracker: its accelerometer capture (maintenance).
using FMB.Core.Helpers.Enums.AdvancedCommand;
using SerialPortWrapper;

namespace FmbDevice;

public partial class FmbTracker
{
    private const int SamplesPerFrame = 40;
    private int _captureCapacity;

    /// <summary>
    /// Samples a capture takes per second, and how many the capture memory holds.
    /// </summary>
    private int AccSampleRate { get; } = 10;

    private int AccMemorySamples { get; } = 1200;

    public bool AccCapturing { get; private set; }

    /// <summary>
    /// Samples (x, y, z, in mG) of the last capture.
    /// </summary>
    private List<(short X, short Y, short Z)> AccSamples { get; } = [];

    /// <summary>
    /// The tracker is moved: while a capture runs and its memory has room, the accelerometer
    /// records the reading.
    /// </summary>
    public void Move(short x, short y, short z)
    {
        if (AccCapturing && AccSamples.Count < _captureCapacity)
        {
            AccSamples.Add((x, y, z));
        }
    }

    /// <summary>
    /// A capture of the given seconds needs that much memory; [0] when it does not fit, [1] when
    /// it started.
    /// </summary>
    private Reply StartAccCapture(byte seconds)
    {
        _captureCapacity = seconds * AccSampleRate;
        AccCapturing = seconds > 0 && _captureCapacity <= AccMemorySamples;
        if (AccCapturing)
        {
            AccSamples.Clear();
        }

        return Answer(CommandId.StartReadAcc, Bit(AccCapturing));
    }

    private Reply StopAccCapture()
    {
        AccCapturing = false;
        return Answer(CommandId.StopReadAcc, Ok);
    }

    /// <summary>
    /// An acknowledgement with the frame count, then the samples, at most 40 to a frame.
    /// </summary>
    private IEnumerable<Reply> UploadAccSamples()
    {
        var frames = AccSamples.Chunk(SamplesPerFrame).ToList();
        yield return Acknowledge(frames.Count);
        foreach (var frame in frames)
        {
            yield return Answer(CommandId.GetAccResult, [.. frame.SelectMany(x => (byte[])[.. EndianBitConverter.GetBytes((ushort)x.X), .. EndianBitConverter.GetBytes((ushort)x.Y), .. EndianBitConverter.GetBytes((ushort)x.Z)])]);
        }
    }
}
