/*
 * Builds the catalogue once per Create call. Each family's parsed descriptions are compiled and
 * mapped to a catalogue entry, and the compiled model is kept in the inheritor under that entry's
 * identity. The filter then removes duplicates. The list and the variation generator go to a new
 * ConfigurationProvider, which hands out copies of the kept models.
 */
using Configuration.Generator.Families;
using Configuration.Generator.Shared;
using Configuration.Generator.Shared.Filters;
using Configuration.Generator.Shared.Mappers;
using Configurator.Shared.Functional;
using NLog;

namespace Configuration.Generator;

/// <summary>
/// Reads every configuration description of every brand family into a catalogue. A description
/// that cannot be read or is not valid is left out of the catalogue and logged.
/// </summary>
public class ConfigurationProviderFactory
{
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    private readonly IConfigurationFamilyCreator _familyCreator;
    private readonly IHardwareConfigurationProvider _hardwareConfigurationProvider;
    private readonly IConfigurationCompiler _compiler;
    private readonly IConfigurationMapper _mapper;
    private readonly IConfigurationFilter _filter;
    private readonly IConfigurationVariationInheritor _inheritor;
    private readonly IConfigurationVariationGenerator _variationGenerator;

    public ConfigurationProviderFactory(IConfigurationFamilyCreator familyCreator,
        IHardwareConfigurationProvider hardwareConfigurationProvider, IConfigurationCompiler compiler,
        IConfigurationMapper mapper, IConfigurationFilter filter, IConfigurationVariationInheritor inheritor,
        IConfigurationVariationGenerator variationGenerator)
    {
        _familyCreator = familyCreator;
        _hardwareConfigurationProvider = hardwareConfigurationProvider;
        _compiler = compiler;
        _mapper = mapper;
        _filter = filter;
        _inheritor = inheritor;
        _variationGenerator = variationGenerator;
    }

    public IConfigurationProvider Create()
    {
        var versions = new List<ExistingConfigurationVersion>();
        foreach (var family in _familyCreator.Create())
        {
            foreach (var (name, description) in _hardwareConfigurationProvider.Provide(family))
            {
                // Keep runs only after Map succeeds, so a model is stored only under an identity
                // that was actually built. The inheritor keeps the first model for an identity and
                // the filter keeps the first entry, so a description found twice neither adds a
                // second entry nor replaces the stored model.
                var result = _compiler.Compile(description)
                    .OnSuccess(configuration => _mapper.Map(family.Name, configuration)
                        .OnSuccess(version => _inheritor.Keep(version.Identity, configuration)));
                if (result.IsFailure)
                {
                    Log.Error($"Configuration description {name} skipped: {result.Error}");
                    continue;
                }

                versions.Add(result.Value);
            }
        }

        // ToList runs the filter once, so the provider holds a fixed list rather than a query that
        // is evaluated again on each read.
        return new ConfigurationProvider(_filter.Filter(versions).ToList(), _variationGenerator);
    }
}
