/*
 * Reports whether discovering is Running or Stopped.
 */
namespace FMB.Core.DiscoveringServices.Events;

public enum DiscoveringState
{
    Running,
    Stopped
}
