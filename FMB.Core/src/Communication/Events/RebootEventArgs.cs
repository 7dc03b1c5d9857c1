/*
 * Carries a device reboot state, fixed at construction.
 */
namespace FMB.Core.Communication.Events;

public sealed class RebootEventArgs : EventArgs
{
    public RebootEventArgs(DeviceRebootState state)
    {
        State = state;
    }

    public DeviceRebootState State { get; }
}
