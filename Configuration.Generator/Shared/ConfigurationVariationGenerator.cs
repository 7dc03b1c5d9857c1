using Configurator.Shared.Functional;

namespace Configuration.Generator.Shared;

/// <summary>
/// Makes a fresh copy of a kept configuration (written out and read back), so changes the
/// program makes to one selection's models do not reach the next selection.
/// </summary>
public class ConfigurationVariationGenerator : IConfigurationVariationGenerator
{
    private readonly IConfigurationVariationInheritor _inheritor;
    private readonly IConfigurationFormatter _formatter;
    private readonly IConfigurationParser _parser;

    public ConfigurationVariationGenerator(IConfigurationVariationInheritor inheritor,
        IConfigurationFormatter formatter, IConfigurationParser parser)
    {
        _inheritor = inheritor;
        _formatter = formatter;
        _parser = parser;
    }

    public Result<XmlModels.Configuration> Generate(Guid identity)
    {
        var configuration = _inheritor.Inherit(identity);
        return configuration is null
            ? Result.Fail<XmlModels.Configuration>($"No configuration with identity {identity} was read.")
            : _parser.Parse(_formatter.Format(configuration));
    }
}
