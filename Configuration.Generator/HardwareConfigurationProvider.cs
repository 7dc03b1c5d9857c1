using System.Diagnostics;
using System.Xml.Linq;
using Configuration.Generator.Families;
using Configuration.Generator.Shared;

namespace Configuration.Generator;

/// <summary>
/// Opens and parses the description files of a family; a file that is not well-formed XML is
/// traced and skipped.
/// </summary>
public class HardwareConfigurationProvider : IHardwareConfigurationProvider
{
    private readonly IConfigurationSettings _settings;
    private readonly IXElementParser _parser;

    public HardwareConfigurationProvider(IConfigurationSettings settings, IXElementParser parser)
    {
        _settings = settings;
        _parser = parser;
    }

    public IEnumerable<(string Name, XElement Description)> Provide(ConfigurationFamily family)
    {
        foreach (var file in family.DescriptionFiles)
        {
            using var stream = _settings.OpenFile(file);
            var description = _parser.Parse(stream);
            if (description.IsFailure)
            {
                Trace.TraceError($"Configuration description {file} skipped: {description.Error}");
                continue;
            }

            yield return (file, description.Value);
        }
    }
}
