using System.IO;
using FMB.Configurator.Branding;
using ManyConsole;

namespace FMB.Configurator.Startup.Commands
{
    /// <summary>
    /// Handles "load" with a required "config" option. It points brand configurations at that path
    /// instead of the Brand assembly. A folder that does not exist is refused.
    /// </summary>
    public class LoadBrandCommand : ConsoleCommand
    {
        private readonly IApplyBrand _applyBrand;
        public LoadBrandCommand(IApplyBrand applyBrand)
        {
            _applyBrand = applyBrand;
            IsCommand("load", "");

            HasRequiredOption<string>("config=", null, x => ConfigPath = x);
        }

        private string ConfigPath { get; set; }

        public override int Run(string[] remainingArguments)
        {
            if (!Directory.Exists(ConfigPath))
            {
                throw new ConsoleHelpAsException($"Folder not found: {ConfigPath}");
            }

            _applyBrand.ConfigurationsPath = ConfigPath;
            _applyBrand.LoadedFromAssembly = false;
            return 0;
        }
    }
}
