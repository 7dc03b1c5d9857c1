using System.Windows;

namespace WPF.Base.Providers
{
    /// <summary>
    /// Tells the user why a paste was refused.
    /// </summary>
    public static class PasteExceptionProvider
    {
        /// <summary>
        /// Shows the message in a warning message box; the caller abandons the paste itself.
        /// </summary>
        public static void SendPasteException(string message)
        {
            MessageBox.Show(message, "Paste", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
