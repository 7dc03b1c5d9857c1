using Configurator.Shared.Functional;

namespace Configuration.Generator.Validation;

/// <summary>
/// Checks what the program relies on: the hardware version and device type are named, and every
/// menu entry has a name and a screen.
/// </summary>
public class ConfigurationValidation : IConfigurationValidation
{
    public Result Validate(Shared.XmlModels.Configuration configuration)
    {
        if (string.IsNullOrWhiteSpace(configuration.HwVersion))
        {
            return Result.Fail("The configuration has no HwVersion.");
        }

        if (string.IsNullOrWhiteSpace(configuration.FmType))
        {
            return Result.Fail("The configuration has no FmType.");
        }

        var invalidEntry = configuration.Menu.FirstOrDefault(entry =>
            string.IsNullOrWhiteSpace(entry.Name) || entry.ViewConfiguration is null);

        return invalidEntry is null
            ? Result.Ok()
            : Result.Fail($"Menu entry '{invalidEntry.Name}' needs a Name and a ViewConfiguration.");
    }
}
