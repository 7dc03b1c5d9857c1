/*
 * Yields each readable description of a family, paired with the file name used in log messages.
 */
using System.Xml.Linq;
using Configuration.Generator.Families;

namespace Configuration.Generator;

public interface IHardwareConfigurationProvider
{
    IEnumerable<(string Name, XElement Description)> Provide(ConfigurationFamily family);
}
