/*
 * Contract reporting, as a boolean, whether a driver is installed.
 */
namespace FMB.Configurator.Services;

public interface IDriverService
{
    bool HasDriverInstalled();
}
