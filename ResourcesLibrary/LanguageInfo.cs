using System.Globalization;

namespace ResourcesLibrary
{
    /// <summary>
    /// One language the user can choose.
    /// </summary>
    public sealed class LanguageInfo
    {
        /// <summary>
        /// Culture name, saved as the user's locale (e.g. "en").
        /// </summary>
        public string Name { get; init; }

        public CultureInfo Culture { get; init; }
    }
}
