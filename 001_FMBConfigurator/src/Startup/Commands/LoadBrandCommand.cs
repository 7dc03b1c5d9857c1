using FMB.Configurator.Branding;
using ManyConsole;

namespace FMB.Configurator.Startup.Commands
{
    /// <summary>
    /// Handles "load" with a required "config" option. It points brand configurations at that path
    /// instead of the Brand assembly.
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
            _applyBrand.ConfigurationsPath = ConfigPath;
            _applyBrand.LoadedFromAssembly = false;
            return 0;
        }
    }
}
