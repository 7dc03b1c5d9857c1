using Configurator.Shared.Functional;

namespace Configuration.Generator.Factories;

/// <summary>
/// Accepts a software version that System.Version parses with at least three parts (the program
/// compares versions on major.minor.build) and keeps it as written, e.g. "03.28.07".
/// </summary>
public class SoftwareFactory : ISoftwareFactory
{
    public Result<string> Create(string softwareVersion) =>
        Version.TryParse(softwareVersion, out var version) && version.Build >= 0
            ? Result.Ok(softwareVersion.Trim())
            : Result.Fail<string>($"Software version '{softwareVersion}' is not a version of three or four numbers.");
}
