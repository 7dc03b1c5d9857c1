/*
 * Sock0Usage values: the one member, AvlDataSending, is 0, with its Description string.
 */
using System.ComponentModel;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model;

public enum Sock0Usage
{
    [Description("status.avl_data_sending")]
    AvlDataSending = 0
}
