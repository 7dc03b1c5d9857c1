/*
 * Opens a saved configuration file offline. A file whose extension is exactly "config" is read as
 * XML, and any other file as semicolon-separated text. The matching configuration version is found
 * by hardware header, software version and spec id. A match is made current through the provider,
 * the device is initialized offline with it, and then the file's values are written into
 * PropertyVault. A read failure or an unknown version is shown as an error dialog.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using Configuration.Generator;
using Configurator.Shared.Functional;
using FMB.Core;
using FMB.Core.Device;
using FMB.Core.Factory;
using FMB.Core.Helpers.Extensions;
using FMB.Portation;
using NLog;
using EventMessenger = FMB.Core.EventMessenger;

namespace FMB.Configurator.Startup
{
    public class OpenConfiguration : IOpenConfiguration
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private const int DefaultConfigurationSpecId = 1;
        private readonly IConfigurationProvider _configurationProvider;

        public OpenConfiguration(IConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider;
        }

        public void OpenConfigurationFile(string filePath, CurrentDevice currentDevice)
        {
            // The comparison is case-sensitive. "a.config" goes to the XML reader, while
            // "a.CONFIG" or "a.cfg" goes to the semicolon reader.
            var result = string.Equals(Path.GetExtension(filePath).Replace(".", ""), "config",
                    StringComparison.Ordinal)
                ? FileStore.Instance.XmlDeserialize<ConfigurationPortation>(filePath, true)
                : FileStore.Instance.SemiColonSeparatedDeserialize(filePath, true);
            if (result.IsSuccess)
            {
                LoadConfiguration(currentDevice, result.Value);
            }
            else
            {
                EventMessenger.DialogPublisher.ShowError(result.Error);
            }
        }

        private void LoadConfiguration(CurrentDevice currentDevice, ConfigurationPortation configurationPortation)
        {
            var searchResult = _configurationProvider.ExistingConfigurationVersions
                .Where(cfg => cfg.HardwareVersion.Header == configurationPortation.HwVersion)
                .Where(cfg => cfg.SoftwareVersion.IsEqual(configurationPortation.Version));

            ExistingConfigurationVersion configuration;
            // Spec id 1 is the default. It matches only versions that have no Key, so a keyed
            // version with SpecId 1 is not picked on this path.
            if (configurationPortation.SpecId == DefaultConfigurationSpecId)
            {
                configuration = searchResult.FirstOrDefault(x => x.Key == null);
            }
            else
            {
                // A version without a Key counts as spec 1 here, but this branch only runs for
                // other spec ids. So, for example, SpecId 3 picks the first version whose
                // Key.SpecId is 3.
                configuration = searchResult.FirstOrDefault(x => (x.Key?.SpecId ?? DefaultConfigurationSpecId) == configurationPortation.SpecId);
            }
            
            if (configuration is not null)
            {
                Result<ExistingConfigurationVersion> result =
                    _configurationProvider.SetCurrentConfigurationByIdentity(
                        configuration.Identity, currentDevice.FwHwFeatures,
                        currentDevice.HardwareInfo, "");
                if (result.IsSuccess)
                {
                    // The file's properties are applied only after the device is initialized with
                    // the chosen configuration and switched to the offline configuration type.
                    currentDevice.InitializeOffline(result.Value);
                    currentDevice.SetConfigurationTypeOffline();

                    PropertyVault.Default.SetProperties(configurationPortation);
                }
            }
            else
            {
                Log.Error(
                    $"Failed to open configuration. {configurationPortation.Version}, Spec Id = {configurationPortation.SpecId} software version does not exist.");
                EventMessenger.DialogPublisher.ShowError(
                    $"Failed to load selected configuration file, because {configurationPortation.Version} version with SpecId {configurationPortation.SpecId} is not supported.");
            }
        }
    }
}
