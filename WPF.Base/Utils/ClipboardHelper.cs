using System.Windows;

namespace WPF.Base.Utils
{
    /// <summary>
    /// Reads text lines from the clipboard for multi-row paste.
    /// </summary>
    public static class ClipboardHelper
    {
        public static bool CanPaste() => Clipboard.ContainsText();

        /// <summary>
        /// One entry per clipboard text line (CRLF, CR or LF), kept as is, empty lines included,
        /// except the empty one after a final line break: "a\r\n\r\nb\r\n" gives "a", "", "b".
        /// Null when the clipboard holds no text.
        /// </summary>
        public static List<string> ParseClipboardData()
        {
            if (!Clipboard.ContainsText())
            {
                return null;
            }

            var lines = Clipboard.GetText().Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).ToList();
            if (lines.Count > 0 && lines[^1].Length == 0)
            {
                lines.RemoveAt(lines.Count - 1);
            }

            return lines;
        }
    }
}
