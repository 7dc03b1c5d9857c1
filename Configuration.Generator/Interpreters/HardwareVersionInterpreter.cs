namespace Configuration.Generator.Interpreters;

/// <summary>
/// Reads a hardware version string "Version[|Alias]", where Version is "Header[:anything]":
/// "FMB920" gives header and version "FMB920"; "FMB920:2|FMB920_Blue" gives header "FMB920",
/// version "FMB920:2" and alias "FMB920_Blue". Null or blank text gives an empty header and no
/// version.
/// </summary>
public class HardwareVersionInterpreter : IHardwareVersionInterpreter
{
    public (string Header, string Version, string? Alias) Interpret(string hardwareVersion)
    {
        if (string.IsNullOrWhiteSpace(hardwareVersion))
        {
            return (string.Empty, null, null);
        }

        var parts = hardwareVersion.Split('|', 2, StringSplitOptions.TrimEntries);
        var version = parts[0];
        var alias = parts.Length > 1 && parts[1].Length > 0 ? parts[1] : null;

        return (version.Split(':')[0].Trim(), version, alias);
    }
}
