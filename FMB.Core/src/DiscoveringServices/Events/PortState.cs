/*
 * Tells whether a port has Arrived or been Removed.
 */
namespace FMB.Core.DiscoveringServices.Events;

public enum PortState
{
    Arrived,
    Removed
}
