/*
 * Signals a spec id reset; the event carries no data.
 */
namespace FMB.Core.Communication.Events;

public sealed class ResetSpecIdEventArgs : EventArgs
{
}
