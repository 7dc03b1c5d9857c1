using Configurator.Shared.Functional;

namespace Configuration.Generator;

/// <summary>
/// The catalogue of configuration descriptions the brand ships, and the one picked for the
/// current device or file.
/// </summary>
public interface IConfigurationProvider
{
    IEnumerable<ExistingConfigurationVersion> ExistingConfigurationVersions { get; }

    /// <summary>
    /// Fails until SetCurrentConfigurationByIdentity has picked a configuration.
    /// </summary>
    Result<Shared.XmlModels.Configuration> Provide();

    Result<ExistingConfigurationVersion> SetCurrentConfigurationByIdentity(Guid identity, FwHwFeatures features,
        HardwareInformation hardwareInformation, string key);
}
