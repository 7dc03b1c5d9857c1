/*
 * Reads a family's description files lazily: a file is opened and parsed only when the caller asks
 * for the next item. The caller gets the root element along with the file name, which is used for
 * log messages.
 */
using System.Xml.Linq;
using Configuration.Generator.Families;
using Configuration.Generator.Shared;
using NLog;

namespace Configuration.Generator;

/// <summary>
/// Opens and parses the description files of a family; a file that is not well-formed XML is
/// logged and skipped.
/// </summary>
public class HardwareConfigurationProvider : IHardwareConfigurationProvider
{
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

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
            // The stream belongs to one loop pass and is disposed when the enumerator moves on or
            // is disposed. XElement.Load has already read it fully, so the yielded element does
            // not depend on the open stream.
            using var stream = _settings.OpenFile(file);
            var description = _parser.Parse(stream);
            if (description.IsFailure)
            {
                Log.Error($"Configuration description {file} skipped: {description.Error}");
                continue;
            }

            yield return (file, description.Value);
        }
    }
}
