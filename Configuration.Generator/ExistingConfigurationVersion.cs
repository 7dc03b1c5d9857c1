using Configuration.Generator.Spec;

namespace Configuration.Generator;

/// <summary>
/// One entry of the catalogue: a configuration description for one hardware version, software
/// version and spec.
/// </summary>
public class ExistingConfigurationVersion
{
    public ExistingConfigurationVersion(Guid identity, HardwareVersion hardwareVersion, string softwareVersion,
        string fmType, IKey? key)
    {
        Identity = identity;
        HardwareVersion = hardwareVersion;
        SoftwareVersion = softwareVersion;
        FmType = fmType;
        Key = key;
    }

    /// <summary>
    /// Derived from the family and the description's hardware version, software version and spec,
    /// so it is the same on every run and for both brand sources.
    /// </summary>
    public Guid Identity { get; }

    public HardwareVersion HardwareVersion { get; }

    /// <summary>
    /// Parses with System.Version and has at least three parts.
    /// </summary>
    public string SoftwareVersion { get; }

    public string FmType { get; }

    /// <summary>
    /// Null for the default spec 1.
    /// </summary>
    public IKey? Key { get; }
}
