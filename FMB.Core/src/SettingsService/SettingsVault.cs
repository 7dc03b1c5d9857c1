/*
 * Keeps one settings model in memory, reads it once when the class is first used, and writes it
 * back as JSON after every change. Reading prefers the user's file, then a packaged default
 * resource, then built-in defaults, each step covering a missing or unreadable source. Directory
 * getters fall back to the Documents folder or the application folder when a stored path is empty
 * or gone. Several getters create and save a missing value on first request. Lookups of
 * per-firmware entries hand out the stored instances themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Windows;
using NLog;

namespace FMB.Core.SettingsService
{
    /// <summary>
    /// Static store for SettingsModel, persisted as JSON under the user's application data folder.
    /// Every mutator writes the file at once.
    /// </summary>
    public static class SettingsVault
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// This can end up null only if a JSON source holds a bare null; most members check for
        /// that case.
        /// </summary>
        private static SettingsModel _settingsModel;
        private static readonly string _settingsPath;

        static SettingsVault()
        {
            // Points to Settings.json under a fixed subfolder of the roaming application data
            // folder.
            _settingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Jalterex", "Settings.json");
            // Runs once, before the first member of the class is used.
            ReadSettings();
        }

        /// <summary>
        /// An empty stored address falls back to the built-in default.
        /// </summary>
        public static string FotaApiUrl => !string.IsNullOrEmpty(_settingsModel?.FotaApi) ? _settingsModel.FotaApi : "https://api.fota.example";

        public static string LogCaptureDumpDir
        {
            get
            {
                var value = _settingsModel?.LogCaptureDumpDir ?? string.Empty;
                // The fallback is returned but not saved, so the stored value stays empty.
                return !string.IsNullOrEmpty(value) ? value : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
        }

        public static string PresetsDir
        {
            get
            {
                var value = _settingsModel?.PresetsDir ?? string.Empty;
                return !string.IsNullOrEmpty(value) ? value : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Presets");
            }
        }

        public static string DownloadedCertificatesSaveDir
        {
            get
            {
                var value = _settingsModel?.DownloadedCertificatesSaveDir ?? string.Empty;
                return !string.IsNullOrEmpty(value) ? value : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Downloaded certificates");
            }
        }

        public static string AccCaptureDir
        {
            get
            {
                var value = _settingsModel?.AccCaptureDir ?? string.Empty;
                return !string.IsNullOrEmpty(value) ? value : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
        }

        /// <summary>
        /// Returned as stored, with no fallback.
        /// </summary>
        public static int LogCaptureTime => _settingsModel.LogCaptureTime;

        public static int AccCaptureTime => _settingsModel.AccCaptureTime;

        /// <summary>
        /// Creates the identifier once and persists it; without a model, each call returns a new,
        /// unsaved GUID.
        /// </summary>
        public static string GetUniqueId()
        {
            if (_settingsModel == null)
                return Guid.NewGuid().ToString();

            if (string.IsNullOrEmpty(_settingsModel.UniqueID))
            {
                _settingsModel.UniqueID = Guid.NewGuid().ToString();
                SaveSettings();
            }
           
            return _settingsModel.UniqueID;
        }

        public static string GetLocale()
        {
            if (_settingsModel == null)
            {
                // A fresh model supplies the default locale, "en-US".
                return new SettingsModel().Locale;
            }
            return _settingsModel.Locale;
        }

        public static void SetLocale(string locale)
        {
            if (_settingsModel == null)
            {
                return;
            }

            _settingsModel.Locale = locale;
            SaveSettings();
        }

        /// <summary>
        /// Returns the live model, not a copy, with empty directories replaced in memory by their
        /// fallbacks. These fill-ins reach disk on the next save, and a caller's edits change the
        /// vault's model directly.
        /// </summary>
        public static BaseSettingsModel GetBaseSettings()
        {
            var settings = _settingsModel ?? new SettingsModel();
            settings.LogCaptureDumpDir = LogCaptureDumpDir;
            settings.PresetsDir = PresetsDir;
            settings.AccCaptureDir = AccCaptureDir;
            settings.DownloadedCertificatesSaveDir = DownloadedCertificatesSaveDir;

            return settings;
        }

        /// <summary>
        /// Copies the values into the model and writes the file.
        /// </summary>
        public static void SaveBaseSettings(BaseSettingsModel settings)
        {
            // Only the six base fields are copied; the locale, identifier, last-used folders and
            // custom entries are left as they are.
            if (_settingsModel == null)
                return;

            _settingsModel.LogCaptureDumpDir = settings.LogCaptureDumpDir;
            _settingsModel.AccCaptureDir = settings.AccCaptureDir;
            _settingsModel.AccCaptureTime = settings.AccCaptureTime;
            _settingsModel.LogCaptureTime = settings.LogCaptureTime;
            _settingsModel.DownloadedCertificatesSaveDir = settings.DownloadedCertificatesSaveDir;
            _settingsModel.PresetsDir = settings.PresetsDir;
            SaveSettings();
        }
        
        public static string GetLastUsedFirmwareDir()
        {
            if (_settingsModel == null)
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }

            // A missing or deleted folder is reset to the application's base directory and saved,
            // so the next call returns the same value.
            if (string.IsNullOrEmpty(_settingsModel.FirmwareLastUsedDir) ||
                !Directory.Exists(_settingsModel.FirmwareLastUsedDir))
            {
                _settingsModel.FirmwareLastUsedDir = AppDomain.CurrentDomain.BaseDirectory;
                SaveSettings();
            }

            return _settingsModel.FirmwareLastUsedDir;
        }

        public static void SaveLastUsedFirmwareDir(string path)
        {
            // The path is stored as given, without checking that it exists; the getter resets it
            // later if it does not.
            if (string.IsNullOrEmpty(path) || _settingsModel == null)
                return;

            _settingsModel.FirmwareLastUsedDir = path;
            SaveSettings();
        }

        public static string GetLastUsedSaveDir()
        {
            if (_settingsModel == null)
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }

            if (string.IsNullOrEmpty(_settingsModel.SavedConfigLastUsedDir) ||
                !Directory.Exists(_settingsModel.SavedConfigLastUsedDir))
            {
                _settingsModel.SavedConfigLastUsedDir = AppDomain.CurrentDomain.BaseDirectory;
                SaveSettings();
            }

            return _settingsModel.SavedConfigLastUsedDir;
        }

        public static void SaveLastUsedSaveDir(string path)
        {
            if (string.IsNullOrEmpty(path) || _settingsModel == null)
                return;

            _settingsModel.SavedConfigLastUsedDir = path;
            SaveSettings();
        }

        /// <summary>
        /// For example, "01.11.05", "HW1" and 101 give "01.11.05-HW1-101".
        /// </summary>
        private static string GenerateCustomSettingName(string v, string hv, int specId) => $"{v}-{hv}-{specId}";

        /// <summary>
        /// Entries match by name, ignoring case. A new entry is stored as the passed instance,
        /// while an existing one takes only its load type and reload path.
        /// </summary>
        public static void SetCustomSetting(CustomSettings customSettings)
        {
            if (_settingsModel == null || customSettings == null)
                return;

            _settingsModel.CustomSettings ??= new List<CustomSettings>();

            // The match ignores case, so "v1-hw-1" and "V1-HW-1" are the same entry.
            var setting = _settingsModel.CustomSettings.Find(c => c.Name.Equals(customSettings.Name, StringComparison.InvariantCultureIgnoreCase));

            if (setting == null)
            {
                _settingsModel.CustomSettings.Add(customSettings);
                SaveSettings();
            }
            else
            {
                setting.ReloadFilePath = customSettings.ReloadFilePath;
                setting.LoadType = customSettings.LoadType;
                SaveSettings();
            }
        }

        /// <summary>
        /// Returns the stored instance, creating and saving a default device-load entry on first
        /// request. Without a model, the new entry is returned but never kept.
        /// </summary>
        public static CustomSettings GetCustomSetting(string version, string hardware, int specId)
        {
            var name = GenerateCustomSettingName(version, hardware, specId);
            if (_settingsModel == null)
            {
                return new CustomSettings(name);
            }

            _settingsModel.CustomSettings ??= new List<CustomSettings>();

            var setting = _settingsModel.CustomSettings.Find(c => c.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));

            if (setting != null)
            {
                return setting;
            }

            setting = new CustomSettings(name);
            _settingsModel.CustomSettings.Add(setting);

            SaveSettings();

            return setting;
        }

        /// <summary>
        /// Reads the Settings.json resource packaged with the application; any failure, such as a
        /// missing resource or invalid JSON, leaves built-in defaults. Nothing is written to disk
        /// until a later save.
        /// </summary>
        private static void LoadInitialSettings()
        {
            try
            {
                _settingsModel = JsonSerializer.Deserialize<SettingsModel>(Application.GetResourceStream(new Uri("/Settings.json", UriKind.Relative)).Stream);
            }
            catch (Exception ex)
            {
                Log.Error(ex);

                _settingsModel = new SettingsModel();
            }
        }

        private static void ReadSettings()
        {
            // Without a user file, the packaged defaults are used; the file first appears when
            // something is saved.
            if (!File.Exists(_settingsPath))
            {
                LoadInitialSettings();
                return;
            }

            try
            {
                _settingsModel = JsonSerializer.Deserialize<SettingsModel>(File.ReadAllText(_settingsPath));
                //In case of corrupted settings.json file
                if (_settingsModel == null)
                {
                    LoadInitialSettings();
                }
            }
            catch (Exception ex)
            {
                // Unreadable or invalid JSON is logged and replaced by the packaged defaults,
                // which the next save writes over the bad file.
                Log.Error(ex);

                LoadInitialSettings();
            }
        }

        /// <summary>
        /// Write errors are only logged; the in-memory model still holds the change. The folder is
        /// created if it is missing.
        /// </summary>
        private static void SaveSettings()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_settingsPath));
                File.WriteAllText(_settingsPath, JsonSerializer.Serialize(_settingsModel));
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
    }
}
