using Microsoft.Win32;

namespace WPF.Base.Extras
{
    /// <summary>
    /// Thin wrapper of the WPF open-file dialog, set up in one call.
    /// </summary>
    public class OpenFileDialogAdapter
    {
        private readonly OpenFileDialog _dialog;

        private OpenFileDialogAdapter(OpenFileDialog dialog)
        {
            _dialog = dialog;
        }

        /// <summary>
        /// The chosen path; empty until a file has been chosen.
        /// </summary>
        public string FileName => _dialog.FileName;

        public static OpenFileDialogAdapter Create(string initialDirectory, string filter, string title)
        {
            return new OpenFileDialogAdapter(new OpenFileDialog
            {
                InitialDirectory = initialDirectory,
                Filter = filter,
                Title = title
            });
        }

        /// <summary>
        /// True when a file was chosen, false when the dialog was cancelled.
        /// </summary>
        public bool? ShowDialog() => _dialog.ShowDialog();
    }
}
