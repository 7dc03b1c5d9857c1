namespace FMB.Configurator;

/// <summary>
/// Who this program is: its name, this installation's id and its version.
/// </summary>
public class ApplicationInfoVault
{
    public string ApplicationName { get; init; }

    public string ApplicationInstanceId { get; init; }

    public string ApplicationVersion { get; init; }
}
