using System.Windows;
using FMB.Core.Helpers.Extensions;
using ResourcesLibrary;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model;

/// <summary>
/// One socket row of the GSM status: a label, the socket's state with its address, and its
/// network type. Texts come from the enums' Description keys, with English fallbacks.
/// </summary>
public abstract class SocketsModelBase
{
    protected SocketsModelBase(string address, NetworkType? networkType, string port, Status status)
    {
        var statusText = Text(status, status.ToString());
        // A closed socket, or one with no address, shows its state only, e.g. "Open 10.0.0.1:5027".
        Socket = string.IsNullOrEmpty(address) ? statusText : $"{statusText} {address}:{port}";
        Type = networkType.HasValue ? Text(networkType.Value, networkType.Value.ToString().ToUpperInvariant()) : null;
        TypeVisibility = networkType.HasValue ? Visibility.Visible : Visibility.Collapsed;
    }

    public string SocketLabel { get; protected init; }

    public string Socket { get; }

    public string Type { get; }

    public Visibility TypeVisibility { get; }

    protected static string Text(Enum value, string fallback) =>
        Translator.Translate(value.GetAttributeOfTypeDescription(), fallback);
}
