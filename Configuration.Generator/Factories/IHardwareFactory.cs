/*
 * Turns a hardware version string into a HardwareVersion; ConfigurationMapper passes each
 * configuration's HwVersion.
 */
namespace Configuration.Generator.Factories;

public interface IHardwareFactory
{
    HardwareVersion Create(string hardwareVersion);
}
