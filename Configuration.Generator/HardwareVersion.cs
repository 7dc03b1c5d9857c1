using Configuration.Generator.Interpreters;

namespace Configuration.Generator;

/// <summary>
/// A hardware version string split into its parts; see HardwareVersionInterpreter for the format.
/// </summary>
public class HardwareVersion
{
    public HardwareVersion(string hardwareVersion)
        : this(hardwareVersion, new HardwareVersionInterpreter())
    {
    }

    internal HardwareVersion(string hardwareVersion, IHardwareVersionInterpreter interpreter)
    {
        (Header, Version, Alias) = interpreter.Interpret(hardwareVersion);
    }

    /// <summary>
    /// The model name, e.g. "FMB920"; configuration files store it as their HwVersion.
    /// </summary>
    public string Header { get; }

    /// <summary>
    /// The whole version without the alias, e.g. "FMB920:2"; null when there is none.
    /// </summary>
    public string Version { get; }

    /// <summary>
    /// The name of a custom device icon; null when there is none.
    /// </summary>
    public string? Alias { get; }
}
