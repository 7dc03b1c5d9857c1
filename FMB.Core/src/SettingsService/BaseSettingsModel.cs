/*
 * Plain holder for capture directories, capture times, and the certificate and preset folders; the
 * full settings model extends it.
 */
namespace FMB.Core.SettingsService
{
    public class BaseSettingsModel
    {
        public string AccCaptureDir { get; set; }

        public int AccCaptureTime { get; set; }

        public string DownloadedCertificatesSaveDir { get; set; }

        public string LogCaptureDumpDir { get; set; }

        public int LogCaptureTime { get; set; }

        public string PresetsDir { get; set; }
    }
}
