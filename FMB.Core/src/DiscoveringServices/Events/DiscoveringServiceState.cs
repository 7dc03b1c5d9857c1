/*
 * Run or Stop, the counterpart of DiscoveringState's Running and Stopped.
 */
namespace FMB.Core.DiscoveringServices.Events;

public enum DiscoveringServiceState
{
    Run,
    Stop
}
