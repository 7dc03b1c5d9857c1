/*
 * SocketNumber maps the words Zero through Five to the integers 0 to 5, each carrying a
 * Description string for that socket.
 */
using System.ComponentModel;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model;

public enum SocketNumber
{
    [Description("status.socket_0")]
    Zero = 0,

    [Description("status.socket 1")]
    One = 1,

    [Description("status.socket 2")]
    Two = 2,

    [Description("status.socket 3")]
    Three = 3,

    [Description("status.socket 4")]
    Four = 4,

    [Description("status.socket 5")]
    Five = 5
}
