/*
 * Contract opening a configuration file by path for the given CurrentDevice.
 */
using FMB.Core.Device;

namespace FMB.Configurator.Startup;

public interface IOpenConfiguration
{
    void OpenConfigurationFile(string filePath, CurrentDevice currentDevice);
}
