/*
 * Socket network type: NotOpen is -1, Tcp 0, Udp 1, each with a Description string.
 */
using System.ComponentModel;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model;

public enum NetworkType
{
    [Description("status.not_open")]
    NotOpen = -1,

    [Description("status.tcp")]
    Tcp = 0,

    [Description("status.udp")]
    Udp = 1
}
