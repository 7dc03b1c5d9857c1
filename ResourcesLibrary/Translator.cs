using System.Globalization;
using System.Text.Json;

namespace ResourcesLibrary
{
    /// <summary>
    /// Translates the configuration texts (labels, collection items, tooltips, descriptions, units,
    /// DTC names) from the embedded JSON table of the selected culture, "Translations/&lt;culture&gt;.json":
    /// a flat object of key to text. Key conventions: a text is stored under its key (collection items
    /// as "Collection[Item]"); its tooltip under "key (Tooltip)"; its description under
    /// "key (Description)"; a DTC status under "DtcStatus[n]"; a DTC module group under "DtcModule[group]".
    /// A key missing from the culture's table is looked up in the English table; a missing text never
    /// throws.
    /// </summary>
    public static class Translator
    {
        private const string TooltipSuffix = " (Tooltip)";
        private const string DescriptionSuffix = " (Description)";

        private static readonly Dictionary<string, string> English = Load("en") ?? new Dictionary<string, string>();
        private static Dictionary<string, string> _current = LoadFor(CultureInfo.CurrentUICulture);

        /// <summary>
        /// Switches to the table of the culture ("de-DE"), else of its language ("de"), else English only.
        /// </summary>
        public static void SetCulture(CultureInfo culture)
        {
            _current = LoadFor(culture);
        }

        /// <summary>
        /// The text of the key, or the key itself when there is none.
        /// </summary>
        public static string Translate(string key) => Translate(key, null);

        /// <summary>
        /// The text of the key; when there is none, the fallback if it is not empty, else the key itself.
        /// </summary>
        public static string Translate(string key, string fallback) =>
            Find(key) ?? (string.IsNullOrEmpty(fallback) ? key ?? string.Empty : fallback);

        /// <summary>
        /// The tooltip of the key, or an empty string when there is none.
        /// </summary>
        public static string TranslateTooltip(string key) => TranslateTooltip(key, null);

        /// <summary>
        /// The tooltip stored for the key, else for the property (parameter) id, with its {0}, {1}, ...
        /// placeholders filled from the parameters (for settings: min, max, default); an empty string
        /// when there is none.
        /// </summary>
        public static string TranslateTooltip(string key, string propertyId, params object[] parameters) =>
            Format(FindSuffixed(key, propertyId, TooltipSuffix), parameters);

        /// <summary>
        /// The description of the key, or an empty string when there is none.
        /// </summary>
        public static string TranslateDescription(string key) => TranslateDescription(key, null);

        /// <summary>
        /// Like <see cref="TranslateTooltip(string, string, object[])"/>, for the "(Description)" texts.
        /// </summary>
        public static string TranslateDescription(string key, string propertyId, params object[] parameters) =>
            Format(FindSuffixed(key, propertyId, DescriptionSuffix), parameters);

        /// <summary>
        /// The label followed by its translated units in brackets, e.g. "Timeout (s)"; the label alone
        /// when there are no units.
        /// </summary>
        public static string TranslateWithUnits(string key, string units)
        {
            var text = Translate(key);
            return string.IsNullOrEmpty(units) ? text : $"{text} ({Translate(units)})";
        }

        /// <summary>
        /// The name of a DTC reading status code, key "DtcStatus[n]".
        /// </summary>
        public static string TranslateDtcStatus(int status) =>
            Translate("DtcStatus[" + status.ToString(CultureInfo.InvariantCulture) + "]");

        /// <summary>
        /// The name of the module (ECU group) a fault code was reported by, key "DtcModule[group]";
        /// the group number itself when it has no name. The code does not change the name.
        /// </summary>
        public static string TranslateDtcModule(string dtcNumber, string dtc) =>
            Translate("DtcModule[" + dtcNumber + "]", dtcNumber);

        private static string Find(string key)
        {
            if (key is null)
            {
                return null;
            }

            return _current.TryGetValue(key, out var text) || English.TryGetValue(key, out text) ? text : null;
        }

        private static string FindSuffixed(string key, string propertyId, string suffix) =>
            Find(key + suffix) ?? (string.IsNullOrEmpty(propertyId) ? null : Find(propertyId + suffix));

        /// <summary>
        /// A text whose placeholders do not match the parameters is returned unformatted.
        /// </summary>
        private static string Format(string text, object[] parameters)
        {
            if (string.IsNullOrEmpty(text) || parameters is null || parameters.Length == 0)
            {
                return text ?? string.Empty;
            }

            try
            {
                return string.Format(CultureInfo.CurrentCulture, text, parameters);
            }
            catch (FormatException)
            {
                return text;
            }
        }

        private static Dictionary<string, string> LoadFor(CultureInfo culture)
        {
            return (string.IsNullOrEmpty(culture?.Name) ? null : Load(culture.Name))
                   ?? (culture is null ? null : Load(culture.TwoLetterISOLanguageName))
                   ?? new Dictionary<string, string>();
        }

        private static Dictionary<string, string> Load(string cultureName)
        {
            using var stream = typeof(Translator).Assembly.GetManifestResourceStream($"Translations/{cultureName}.json");
            return stream is null ? null : JsonSerializer.Deserialize<Dictionary<string, string>>(stream);
        }
    }
}
