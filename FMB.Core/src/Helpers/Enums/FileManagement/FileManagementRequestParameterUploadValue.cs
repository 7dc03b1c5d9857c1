namespace FMB.Core.Helpers.Enums.FileManagement;

/// <summary>
/// Which certificate file an upload parameter announces.
/// </summary>
public enum FileManagementRequestParameterUploadValue : byte
{
    RootCertificate = 1,
    DeviceCertificate = 2,
    DevicePrivateKey = 3
}
