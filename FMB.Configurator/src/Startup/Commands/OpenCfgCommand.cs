/*
 * Handles the "open" command. Its required cfg option is stored during parsing and then handed to
 * the brand settings as the configuration file path when Run is called. Unlike load, this command
 * does not check that the path exists.
 */
using FMB.Configurator.Branding;
using ManyConsole;

namespace FMB.Configurator.Startup.Commands
{
    public class OpenCfgCommand : ConsoleCommand
    {
        private readonly IApplyBrand _applyBrand;
        public OpenCfgCommand(IApplyBrand applyBrand)
        {
            _applyBrand = applyBrand;
            IsCommand("open", "");

            HasRequiredOption<string>("cfg=", null, x => CfgPath = x);
        }

        private string CfgPath { get; set; }

        public override int Run(string[] remainingArguments)
        {
            _applyBrand.ConfigurationFilePath = CfgPath;
            return 0;
        }
    }
}
