namespace FMB.Core.Helpers.Enums.FileManagement;

/// <summary>
/// Which stored certificate file a download parameter asks for.
/// </summary>
public enum FileManagementRequestParameterDownloadValue : byte
{
    RootCertificate = 1,
    DeviceCertificate = 2,
    DevicePrivateKey = 3
}
