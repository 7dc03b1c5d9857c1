/*
 * Describes one certificate file entry as a bindable model. It holds an id, two names, a full
 * path, a file-management download type and a checked flag, and each setter goes through the base
 * model's SetProperty.
 */
using FMB.Core.Helpers.Enums.FileManagement;

namespace FMB.Configurator.Security
{
    public class ExistingCertFileInDevice : WPF.Base.Model
    {
        private string _actualName;
        private string _fullPath;
        private int _id;
        private bool _isChecked;
        private string _simplifiedName;
        private FileManagementRequestParameterDownloadValue _type;
        
        public ExistingCertFileInDevice(int id, string simplifiedName, string actualName, string fullPath, FileManagementRequestParameterDownloadValue type)
        {
            Id = id;
            SimplifiedName = simplifiedName;
            ActualName = actualName;
            FullPath = fullPath;
            Type = type;
        }

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string SimplifiedName
        {
            get => _simplifiedName;
            set => SetProperty(ref _simplifiedName, value);
        }

        public string ActualName
        {
            get => _actualName;
            set => SetProperty(ref _actualName, value);
        }

        /// <summary>
        /// Built on every read as "ActualName (SimplifiedName)". For example, actual "ca.pem" and
        /// simplified "CA" give "ca.pem (CA)". A null name interpolates as empty, so a null
        /// ActualName gives " (CA)".
        /// </summary>
        public string DisplayName
        {
            get => $"{ActualName} ({SimplifiedName})";
        }

        public string FullPath
        {
            get => _fullPath;
            set => SetProperty(ref _fullPath, value);
        }

        public FileManagementRequestParameterDownloadValue Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        /// <summary>
        /// Selection flag. The constructor does not take it, so every new entry starts unchecked
        /// (false).
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }
    }
}
