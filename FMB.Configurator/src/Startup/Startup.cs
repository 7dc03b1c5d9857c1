/*
 * Runs application start-up in order. The arguments choose brand settings first, then the
 * configuration provider and resource locator are set up, and then presets are copied. A first
 * argument that is an existing .cfg file is used directly as the configuration file; any other
 * arguments go through the load and open commands. Presets come from Brand assembly resources
 * whose names contain "Presets." when brand data comes from the assembly. Otherwise they come from
 * the *.xml files in each family's presets folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FMB.Configurator.Branding;
using FMB.Configurator.Container;
using FMB.Configurator.Startup.Commands;
using ManyConsole;
using NLog;

namespace FMB.Configurator.Startup
{
    public class StartUp
    {
        private readonly IApplyBrand _applyBrand;

        public StartUp(IApplyBrand applyBrand)
        {
            _applyBrand = applyBrand;
        }

        public void SetStartUp(string[] args)
        {
            SetCommands(args);
            ExtractPresets();
        }

        private void SetCommands(string[] args)
        {
            if (args.Length > 0)
            {
                // The extension test is case-sensitive. "a.cfg" is opened directly, while "a.CFG"
                // is passed to the command dispatcher.
                if (Path.GetExtension(args[0]) == ".cfg" && File.Exists(args[0]))
                {
                    _applyBrand.ConfigurationFilePath = args[0];
                }
                else
                {
                    ConsoleCommand[] commands =
                    {
                        new LoadBrandCommand(_applyBrand),
                        new OpenCfgCommand(_applyBrand)
                    };
                    CommandDispatcher.DispatchCommand(commands, args);
                }
            }

            // This runs after the arguments are applied, so it sees any path set by the load or
            // open commands.
            _applyBrand.SetConfigurationsSettings();

            DependencyFactory.SetupConfigurationProvider();
            DependencyFactory.InitResourceLocator();
        }

        private void ExtractPresets()
        {
            // The load command sets LoadedFromAssembly to false, so a "load" argument switches
            // presets to the folder-based branch.
            if (_applyBrand.LoadedFromAssembly)
            {
                List<string> presetFiles = Assembly.Load("Brand").GetManifestResourceNames().Where(x => x.Contains("Presets.")).ToList();

                if (presetFiles.Count > 0)
                {
                    _applyBrand.ExtractPresets(presetFiles);
                }

                return;
            }

            // Missing folders are skipped. Each folder that holds XML files produces its own
            // CopyPresets call.
            foreach (var path in _applyBrand.FamiliesSettings.Select(f=>f.PresetsPath))
            {
                if (Directory.Exists(path))
                {
                    var presetFiles = Directory.GetFiles(path, "*.xml").ToList();
                    if (presetFiles.Count > 0)
                    {
                        _applyBrand.CopyPresets(presetFiles);
                    }
                }
            }
        }
    }
}
