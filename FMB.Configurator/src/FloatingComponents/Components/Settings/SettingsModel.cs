using WPF.Base;

namespace FMB.Configurator.FloatingComponents.Components.Settings
{
    /// <summary>
    /// Bindable holder for the user's settings; every setter raises change notification through
    /// SetProperty.
    /// </summary>
    public class SettingsModel : Model
    {
        private int _loadDefaultConfigurationState;
        private string _loadDefaultConfigurationFilePath;
        private string _downloadedCertificatesSaveDir;
        private string _logCaptureDir;
        private int _logCaptureTimeout;
        private string _accCaptureDir;
        private int _accCaptureTimeout;
        private string _presetsDir;

        /// <summary>
        /// Whether or not to load default configuration on device reboot
        /// </summary>
        public int LoadDefaultConfigurationState
        {
            // Stored as an int, matching the integer reload type that SettingsHelper saves per
            // firmware, hardware and spec id.
            get => _loadDefaultConfigurationState;
            set => SetProperty(ref _loadDefaultConfigurationState, value);
        }

        /// <summary>
        /// The path to the default configuration
        /// </summary>
        public string LoadDefaultConfigurationFilePath
        {
            // May be empty when no reload file was chosen; SettingsHelper defaults the stored path
            // to an empty string.
            get => _loadDefaultConfigurationFilePath;
            set => SetProperty(ref _loadDefaultConfigurationFilePath, value);
        }

        /// <summary>
        /// The folder where certificates are downloaded
        /// </summary>
        public string DownloadedCertificatesSaveDir
        {
            get => _downloadedCertificatesSaveDir;
            set => SetProperty(ref _downloadedCertificatesSaveDir, value);
        }

        /// <summary>
        /// The directory where the device log file is saved
        /// </summary>
        public string LogCaptureDir
        {
            get => _logCaptureDir;
            set => SetProperty(ref _logCaptureDir, value);
        }

        /// <summary>
        /// The maximum recording time
        /// </summary>
        public int LogCaptureTimeout
        {
            // No range is enforced here, so zero or negative values pass through to whoever reads
            // it.
            get => _logCaptureTimeout;
            set => SetProperty(ref _logCaptureTimeout, value);
        }

        /// <summary>
        /// The directory where the device voltage file is saved
        /// </summary>
        public string AccCaptureDir
        {
            get => _accCaptureDir;
            set => SetProperty(ref _accCaptureDir, value);
        }

        /// <summary>
        /// The maximum recording time
        /// </summary>
        public int AccCaptureTimeout
        {
            // Same as LogCaptureTimeout: no bounds are checked in this model.
            get => _accCaptureTimeout;
            set => SetProperty(ref _accCaptureTimeout, value);
        }

        /// <summary>
        /// The folder with all the presets
        /// </summary>
        public string PresetsDir
        {
            get => _presetsDir;
            set => SetProperty(ref _presetsDir, value);
        }
    }
}
