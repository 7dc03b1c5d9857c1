namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model;

/// <summary>
/// A socket labelled by what it is used for (Sock0Usage, Sock1Usage or Sock23Usage).
/// </summary>
public class SocketsModelWithUsage : SocketsModelBase
{
    public SocketsModelWithUsage(string address, NetworkType? networkType, string port, Status status, Enum usage)
        : base(address, networkType, port, status)
    {
        SocketLabel = Text(usage, usage.ToString());
    }
}
