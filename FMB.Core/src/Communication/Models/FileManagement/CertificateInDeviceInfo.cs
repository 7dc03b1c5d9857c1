/*
 * A certificate stored on the device, identified by its path and paired with its download
 * parameter value.
 */
using FMB.Core.Helpers.Enums.FileManagement;

namespace FMB.Core.Communication.Models.FileManagement;

public class CertificateInDeviceInfo
{
    public CertificateInDeviceInfo(string path, FileManagementRequestParameterDownloadValue type)
    {
        Path = path;
        Type = type;
    }

    public string Path { get; private set; }

    public FileManagementRequestParameterDownloadValue Type { get; private set; }
}
