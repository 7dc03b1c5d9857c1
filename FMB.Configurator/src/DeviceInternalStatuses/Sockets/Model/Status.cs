/*
 * Socket status with two values: Closed is 0, Open is 1.
 */
using System.ComponentModel;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model;

public enum Status
{
    [Description("status.closed")]
    Closed = 0,

    [Description("status.open")]
    Open = 1
}
