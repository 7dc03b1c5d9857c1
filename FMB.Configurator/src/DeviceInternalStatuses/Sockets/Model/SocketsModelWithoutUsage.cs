namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model;

/// <summary>
/// A socket labelled by its number, used when its usage is not known.
/// </summary>
public class SocketsModelWithoutUsage : SocketsModelBase
{
    public SocketsModelWithoutUsage(string address, NetworkType? networkType, string port, Status status, SocketNumber number)
        : base(address, networkType, port, status)
    {
        SocketLabel = Text(number, $"Socket {(int)number}");
    }
}
