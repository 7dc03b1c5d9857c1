using System;
using FMB.Configurator.Properties;
using FMB.Core.SettingsService;

namespace FMB.Configurator.LoadSettings
{
    /// <summary>
    /// Allows to make an association between Configuration name and Version name and then
    /// based on that association save or read if Configuration should be loaded on device
    /// Restart or not
    /// </summary>
    public class SettingsHelper
    {
        private static string GetLoadConfigurationSettingName(string v, string hv, int specId)
        {
            return $"{v}-{hv}-{specId}-ReloadType";
        }

        private static string GetLoadConfigurationFilePathSettingName(string v, string hv, int specId)
        {
            return $"{v}-{hv}-{specId}-ReloadFilePath";
        }

        /// <summary>
        /// Initializes the load settings for specific version and hardware version
        /// </summary>
        /// <param name="version">The Firmware version</param>
        /// <param name="hardwareVersion">The Hardware version</param>
        /// <param name="specId">The identifier if settings required for Configuration</param>
        public static void InitializeLoadSettings(string version, string hardwareVersion, int specId)
        {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            var loadConfigurationType = new System.Configuration.SettingsProperty(GetLoadConfigurationSettingName(version, hardwareVersion, specId))
            {
                DefaultValue = 2,
                IsReadOnly = false,
                PropertyType = typeof(int),
                Provider = Settings.Default.Providers["LocalFileSettingsProvider"]
            };
            loadConfigurationType.Attributes.Add(typeof(System.Configuration.UserScopedSettingAttribute), new System.Configuration.UserScopedSettingAttribute());
            Settings.Default.Properties.Add(loadConfigurationType);

            // property to hold the file path in which this configuration will be reloaded
            var loadConfigurationFilePath = new System.Configuration.SettingsProperty(GetLoadConfigurationFilePathSettingName(version, hardwareVersion, specId))
            {
                DefaultValue = string.Empty,
                IsReadOnly = false,
                PropertyType = typeof(string),
                Provider = Settings.Default.Providers["LocalFileSettingsProvider"]
            };
            loadConfigurationFilePath.Attributes.Add(typeof(System.Configuration.UserScopedSettingAttribute), new System.Configuration.UserScopedSettingAttribute());
            Settings.Default.Properties.Add(loadConfigurationFilePath);
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            // Force a load of the changed properties
            Settings.Default.Reload();
#if !__MonoCS__
            // Require user settings upgrade, do once after upgrade
            if (Settings.Default.UpgradeRequired)
            {
                Settings.Default.Upgrade();
                Settings.Default.UpgradeRequired = false;
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                Settings.Default.Save();
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                Settings.Default.Reload();
            }
#endif
        }

        /// <summary>
        /// Update the type defining whether the configuration will be reloaded
        /// </summary>
        /// <param name="version">The firmware version</param>
        /// <param name="hardwareVersion">The hardware version</param>
        /// <param name="specId">The Configuration identifier</param>
        /// <param name="loadDefaultConfigurationState">The value defining should configuration be reloaded</param>
        public static void UpdateLoadType(string version, string hardwareVersion, int specId, int loadDefaultConfigurationState)
        {
            Settings.Default[GetLoadConfigurationSettingName(version, hardwareVersion, specId)] = loadDefaultConfigurationState;
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            Settings.Default.Save();
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
        }

        /// <summary>
        /// Update the file path to which the configuration will be reloaded
        /// </summary>
        /// <param name="version">The firmware version</param>
        /// <param name="hardwareVersion">The hardware version</param>
        /// <param name="specId">The Configuration identifier</param>
        /// <param name="reloadFilePath">The path to which want to reLoad Configuration</param>
        public static void UpdateLoadFilePath(string version, string hardwareVersion, int specId, string reloadFilePath)
        {
            Settings.Default[GetLoadConfigurationFilePathSettingName(version, hardwareVersion, specId)] = reloadFilePath;
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            Settings.Default.Save();
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
        }

        /// <summary>
        /// Get the reload Type
        /// </summary>
        /// <param name="version">The firmware version</param>
        /// <param name="hardwareVersion">The hardware version</param>
        /// <param name="specId">The Configuration identifier</param>
        /// <returns>The reload type</returns>
        public static LoadType GetLoadType(string version, string hardwareVersion, int specId)
        {
            try
            {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                object value = Settings.Default[GetLoadConfigurationSettingName(version, hardwareVersion, specId)];
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                if (value == null)
                {
                    return LoadType.NotSet;
                }

                if (value is int intValue)
                {
                    return (LoadType)intValue;
                }

                // try to parse
                if (int.TryParse(value.ToString(), out var result))
                {
                    return (LoadType)result;
                }
            }
            catch (Exception)
            {
            }

            return LoadType.NotSet;
        }


        /// <summary>
        /// Get the reload file path
        /// </summary>
        /// <param name="version">The firmware version</param>
        /// <param name="hardwareVersion">The hardware version</param>
        /// <param name="specId">The Configuration identifier</param>
        /// <returns>The reload file path, or null</returns>
        public static string GetLoadFileName(string version, string hardwareVersion, int specId)
        {
            try
            {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                return Settings.Default[GetLoadConfigurationFilePathSettingName(version, hardwareVersion, specId)]?.ToString();
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            }
            catch (Exception)
            {
            }
            return null;
        }

    }
}
