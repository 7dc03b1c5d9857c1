/*
 * Holds the state for a certificate screen as bindable properties: two lists of
 * ExistingCertFileInDevice entries and a save-directory string. Both lists are created empty in
 * the constructor, so callers can add to them at once. A setter can replace either list with
 * another instance, or with null.
 */
using System.Collections.ObjectModel;

namespace FMB.Configurator.Security
{
    public class CertificateFilesModel : WPF.Base.Model
    {
        private ObservableCollection<ExistingCertFileInDevice> _certificatesInDevice;

        private string _downloadedCertificateFilesSaveDir;
        private ObservableCollection<ExistingCertFileInDevice> _filesToUpload;

        public CertificateFilesModel()
        {
            CertificatesInDevice = new ObservableCollection<ExistingCertFileInDevice>();
            FilesToUpload = new ObservableCollection<ExistingCertFileInDevice>();
        }

        public string DownloadedCertificateFilesSaveDir
        {
            get => _downloadedCertificateFilesSaveDir;
            set => SetProperty(ref _downloadedCertificateFilesSaveDir, value);
        }

        public ObservableCollection<ExistingCertFileInDevice> CertificatesInDevice
        {
            get => _certificatesInDevice;
            set => SetProperty(ref _certificatesInDevice, value);
        }

        public ObservableCollection<ExistingCertFileInDevice> FilesToUpload
        {
            get => _filesToUpload;
            set => SetProperty(ref _filesToUpload, value);
        }
    }
}
