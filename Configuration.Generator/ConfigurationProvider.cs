using Configuration.Generator.Shared;
using Configurator.Shared.Functional;

namespace Configuration.Generator;

/// <summary>
/// Holds the catalogue built by ConfigurationProviderFactory. Each selection gets its own copy of
/// the configuration model, because the control generators write into the models they are given.
/// </summary>
internal sealed class ConfigurationProvider : IConfigurationProvider
{
    private readonly IReadOnlyList<ExistingConfigurationVersion> _versions;
    private readonly IConfigurationVariationGenerator _variationGenerator;
    private Shared.XmlModels.Configuration _current;

    public ConfigurationProvider(IReadOnlyList<ExistingConfigurationVersion> versions,
        IConfigurationVariationGenerator variationGenerator)
    {
        _versions = versions;
        _variationGenerator = variationGenerator;
    }

    public IEnumerable<ExistingConfigurationVersion> ExistingConfigurationVersions => _versions;

    public Result<Shared.XmlModels.Configuration> Provide() =>
        _current is null
            ? Result.Fail<Shared.XmlModels.Configuration>("No configuration is selected.")
            : Result.Ok(_current);

    /// <summary>
    /// The descriptions have no per-device elements, so the device's features, hardware options
    /// and key do not change the configuration that is picked.
    /// </summary>
    public Result<ExistingConfigurationVersion> SetCurrentConfigurationByIdentity(Guid identity, FwHwFeatures features,
        HardwareInformation hardwareInformation, string key)
    {
        var version = _versions.FirstOrDefault(v => v.Identity == identity);
        if (version is null)
        {
            return Result.Fail<ExistingConfigurationVersion>($"No configuration with identity {identity} exists.");
        }

        return _variationGenerator.Generate(identity)
            .OnSuccess(configuration =>
            {
                _current = configuration;
                return version;
            });
    }
}
