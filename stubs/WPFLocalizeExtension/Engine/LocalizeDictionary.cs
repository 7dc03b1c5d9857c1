// Stand-in for the WPFLocalizeExtension package (not served by the registry): only the members this program calls.
using System.Globalization;

namespace WPFLocalizeExtension.Engine
{
    /// <summary>
    /// Holds the culture used for localized text.
    /// </summary>
    public sealed class LocalizeDictionary
    {
        private CultureInfo _culture = CultureInfo.CurrentUICulture;

        private LocalizeDictionary()
        {
        }

        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        /// <summary>
        /// Starts as the UI culture of the thread that first used Instance. Setting it also makes
        /// it the calling thread's CultureInfo.CurrentUICulture, so resource lookups on that
        /// thread use it.
        /// </summary>
        public CultureInfo Culture
        {
            get => _culture;
            set
            {
                _culture = value;
                CultureInfo.CurrentUICulture = value;
            }
        }
    }
}
