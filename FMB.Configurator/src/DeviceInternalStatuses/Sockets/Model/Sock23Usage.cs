/*
 * Sock23Usage values: Disabled 0, Backup 1, Duplicate 2, each Description naming a server role.
 */
using System.ComponentModel;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model;

public enum Sock23Usage
{
    [Description("status.disabled_server")]
    Disabled = 0,

    [Description("status.backup_server")]
    Backup = 1,

    [Description("status.duplicate_server")]
    Duplicate = 2
}
