/*
 * Event data reporting whether a command is running, fixed at construction.
 */
using System;

namespace FMB.Core.Events;

public sealed class CommandRunningEventArgs : EventArgs
{
    public CommandRunningEventArgs(bool isCommandRunning)
    {
        IsCommandRunning = isCommandRunning;
    }

    public bool IsCommandRunning { get; private set; }
}
