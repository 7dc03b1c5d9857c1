/*
 * Event data carrying one integer, TimeLeft, fixed at construction.
 */
using System;

namespace FMB.Core.Events;

public sealed class CaptureLogEventArgs : EventArgs
{
    public CaptureLogEventArgs(int timeLeft)
    {
        TimeLeft = timeLeft;
    }

    public int TimeLeft { get; private set; }
}
