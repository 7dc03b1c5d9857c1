using Configurator.Shared.Functional;
using FMB.Core.Communication.Models.FileManagement;
using FMB.Core.Helpers.Enums.FileManagement;

namespace FMB.Core.Communication;

/// <summary>
/// Builds the file management requests for the device's TLS certificate files.
/// </summary>
internal static class CertificatesUtils
{
    private static readonly CertificateFileType[] CertificateFileTypes =
    [
        new("-----BEGIN CERTIFICATE-----", "-----END CERTIFICATE-----", ".crt", FileManagementRequestParameterUploadValue.RootCertificate),
        new("-----BEGIN CERTIFICATE-----", "-----END CERTIFICATE-----", ".pem", FileManagementRequestParameterUploadValue.DeviceCertificate),
        new("-----BEGIN", "PRIVATE KEY-----", ".key", FileManagementRequestParameterUploadValue.DevicePrivateKey)
    ];

    /// <summary>
    /// Asks where the device keeps one kind of certificate file.
    /// </summary>
    public static Task<FileManagement> GenerateDownloadRequestParameters(FileManagementRequestParameterDownloadValue certificate) =>
        Task.FromResult(new FileManagement(
            FileManagementCommand.FileInfo,
            new FileManagementParameter(FileManagementRequestParameter.Download, FileManagementParameterValue<byte>.Create((byte)certificate))));

    /// <summary>
    /// Announces an upload: which certificate the file is (by its extension and its PEM header and
    /// footer) and its size, and how it will be split into packets.
    /// </summary>
    public static async Task<Result<CommandParametersInfo>> GenerateUploadNotificationParameters(string filePath, CancellationToken cancellationToken)
    {
        if (!File.Exists(filePath))
        {
            return Result.Fail<CommandParametersInfo>($"File {filePath} does not exist");
        }

        var text = await File.ReadAllTextAsync(filePath, cancellationToken).ConfigureAwait(false);
        var fileType = CertificateFileTypes.FirstOrDefault(x =>
            string.Equals(x.Extension, Path.GetExtension(filePath), StringComparison.OrdinalIgnoreCase)
            && text.TrimStart().StartsWith(x.Header, StringComparison.Ordinal)
            && text.TrimEnd().EndsWith(x.Footer, StringComparison.Ordinal));
        if (fileType == null)
        {
            return Result.Fail<CommandParametersInfo>($"{Path.GetFileName(filePath)} is not a certificate or key file");
        }

        return Result.Ok(UploadFileUtils.UploadNotification(
            (int)new FileInfo(filePath).Length,
            new FileManagementParameter(FileManagementRequestParameter.Upload, FileManagementParameterValue<byte>.Create((byte)fileType.Type))));
    }
}
