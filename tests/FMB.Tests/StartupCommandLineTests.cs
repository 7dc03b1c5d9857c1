/*
 * Tests the start-up command line. Argument arrays go to CommandDispatcher with LoadBrandCommand
 * and OpenCfgCommand, or to StartUp.SetStartUp, and both commands write into the one ApplyBrand
 * the test holds. Refused input surfaces as ConsoleHelpAsException.
 */
using FMB.Configurator.Branding;
using FMB.Configurator.Startup;
using FMB.Configurator.Startup.Commands;
using ManyConsole;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// The start's command line, through CommandDispatcher (or the start's StartUp) and the program's
/// two commands into the brand settings.
/// </summary>
public class StartupCommandLineTests
{
    private readonly ApplyBrand _applyBrand = new();

    private void Dispatch(params string[] arguments) =>
        CommandDispatcher.DispatchCommand([new LoadBrandCommand(_applyBrand), new OpenCfgCommand(_applyBrand)], arguments);

    [Fact]
    public void OpenNamesTheConfigurationFileAndKeepsTheBrandAssembly()
    {
        _applyBrand.Initialize();

        // "open -cfg path" only names the file; the brand is still the one loaded from the
        // assembly.
        Dispatch("open", "-cfg", "/data/device.cfg");

        Assert.Equal("/data/device.cfg", _applyBrand.ConfigurationFilePath);
        Assert.True(_applyBrand.LoadedFromAssembly);
    }

    [Fact]
    public void AnUnknownCommandOrAMissingOptionIsRefused()
    {
        // Both an unknown command and "load" without --config are refused before any
        // configurations path is set.
        Assert.Throws<ConsoleHelpAsException>(() => Dispatch("flash", "--config=/data"));
        Assert.Throws<ConsoleHelpAsException>(() => Dispatch("load"));
        Assert.Null(_applyBrand.ConfigurationsPath);
    }

    [Fact]
    public void AStartWithAMissingFolderOrNoFolderIsRefused()
    {
        var startUp = new StartUp(_applyBrand);

        // A random folder under the temporary path does not exist, and "-config" has no value.
        // Neither start changes where the brand comes from.
        Assert.Throws<ConsoleHelpAsException>(() => startUp.SetStartUp(["load", "--config=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())]));
        Assert.Throws<ConsoleHelpAsException>(() => startUp.SetStartUp(["load", "-config"]));
        Assert.True(_applyBrand.LoadedFromAssembly);
    }
}
