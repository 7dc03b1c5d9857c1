/*
 * Turns a compiled configuration and its family name into a catalogue entry. The software version
 * is checked first, and the identity, hardware version and spec key are built only when that check
 * passes.
 */
using System.Security.Cryptography;
using System.Text;
using Configuration.Generator.Factories;
using Configurator.Shared.Functional;

namespace Configuration.Generator.Shared.Mappers;

/// <summary>
/// Makes the catalogue entry of a configuration. The identity is a hash of the family, hardware
/// version, software version and spec id.
/// </summary>
public class ConfigurationMapper : IConfigurationMapper
{
    private readonly IHardwareFactory _hardwareFactory;
    private readonly ISoftwareFactory _softwareFactory;
    private readonly ISpecFactory _specFactory;

    public ConfigurationMapper(IHardwareFactory hardwareFactory, ISoftwareFactory softwareFactory,
        ISpecFactory specFactory)
    {
        _hardwareFactory = hardwareFactory;
        _softwareFactory = softwareFactory;
        _specFactory = specFactory;
    }

    /// <summary>
    /// A rejected software version fails the whole mapping, and the factory then logs and skips the
    /// description. Example: family "FMB", HwVersion "FMB920", Version "03.28.07" and SpecId 1 give
    /// the hashed text "FMB|FMB920|03.28.07|1".
    /// </summary>
    public Result<ExistingConfigurationVersion> Map(string familyName, XmlModels.Configuration configuration) =>
        _softwareFactory.Create(configuration.Version)
            .OnSuccess(softwareVersion => new ExistingConfigurationVersion(
                CreateIdentity($"{familyName}|{configuration.HwVersion}|{softwareVersion}|{configuration.SpecId}"),
                _hardwareFactory.Create(configuration.HwVersion),
                softwareVersion,
                configuration.FmType,
                _specFactory.Create(configuration.SpecId)));

    /// <summary>
    /// MD5 yields exactly the 16 bytes that this Guid constructor takes; any change to the joined
    /// text or to its encoding gives every description a new identity.
    /// </summary>
    private static Guid CreateIdentity(string text) => new(MD5.HashData(Encoding.UTF8.GetBytes(text)));
}
