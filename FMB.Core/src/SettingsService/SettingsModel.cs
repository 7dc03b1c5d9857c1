/*
 * Full persisted settings model; the constructor sets defaults for capture times, locale, the
 * custom settings list and the update service address.
 */
using System.Collections.Generic;

namespace FMB.Core.SettingsService
{
    public class SettingsModel : BaseSettingsModel
    {
        /// <summary>
        /// System.Text.Json runs this constructor first, so keys missing from a file keep these
        /// defaults.
        /// </summary>
        public SettingsModel()
        {
            LogCaptureTime = 10;
            AccCaptureTime = 1;
            Locale = "en-US";
            CustomSettings = new List<CustomSettings>();
            FotaApi = "https://api.fota.example";
        }

        public string Locale { get; set; }

        public string UniqueID { get; set; }

        public string FotaApi { get; set; }

        public string SavedConfigLastUsedDir { get; set; }

        public string FirmwareLastUsedDir { get; set; }

        public List<CustomSettings> CustomSettings { get; set; }
    }
}
