/*
 * Compiling chains two steps: deserialize the element, then validate the resulting model.
 */
using System.Xml.Linq;
using Configuration.Generator.Validation;
using Configurator.Shared.Functional;

namespace Configuration.Generator.Shared;

/// <summary>
/// Turns a description into a validated configuration model.
/// </summary>
public class ConfigurationCompiler : IConfigurationCompiler
{
    private readonly IConfigurationParser _parser;
    private readonly IConfigurationValidation _validation;

    public ConfigurationCompiler(IConfigurationParser parser, IConfigurationValidation validation)
    {
        _parser = parser;
        _validation = validation;
    }

    /// <summary>
    /// A parse failure stops before validation runs. A validation failure replaces the model with
    /// the validation error; on success the same parsed instance is returned.
    /// </summary>
    public Result<XmlModels.Configuration> Compile(XElement description) =>
        _parser.Parse(description)
            .OnSuccess(configuration => _validation.Validate(configuration)
                .OnSuccess(() => Result.Ok(configuration)));
}
