/*
 * Reports a record-reading state with an optional number and error text. The shorter constructors
 * chain to the full one, so Value is 0 and Error is null when they are left out.
 */
namespace FMB.Core.Communication.Events;

public class ReadRecordsEventArgs : EventArgs
{
    public ReadRecordsEventArgs(ReadRecordsState readRecordsState, int value, string error)
    {
        ReadRecordsState = readRecordsState;
        Value = value;
        Error = error;
    }

    public ReadRecordsEventArgs(ReadRecordsState readRecordsState)
        : this(readRecordsState, 0, null)
    {
    }

    public ReadRecordsEventArgs(ReadRecordsState readRecordsState, int value)
        : this(readRecordsState, value, null)
    {
    }

    public int Value { get; private set; }

    public string Error { get; private set; }

    public ReadRecordsState ReadRecordsState { get; private set; }
}
