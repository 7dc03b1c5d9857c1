namespace FMB.Core.Conventions;

/// <summary>
/// How the current configuration was opened: not yet, from a connected device, or from a file or
/// model choice without a device; the other members name the configuration's kind.
/// </summary>
public enum ConfigurationType
{
    NotSet,
    Online,
    Offline,
    Fmb,
    Tetra,
    Bootloader,
    Basic
}
