using Configurator.Shared.Functional;
using FMB.Core.Communication.Models.FileManagement;
using FMB.Core.Helpers.Enums.FileManagement;

namespace FMB.Core.Communication;

/// <summary>
/// Builds the request that announces a file upload to the device.
/// </summary>
internal static class UploadFileUtils
{
    private const ushort PayloadChunkSize = 512;

    public static Task<Result<CommandParametersInfo>> GenerateUploadNotificationParameters(string filePath, string filePathInDevice, CancellationToken cancellationToken)
    {
        if (!File.Exists(filePath))
        {
            return Task.FromResult(Result.Fail<CommandParametersInfo>($"File {filePath} does not exist"));
        }

        return Task.FromResult(Result.Ok(UploadNotification(
            (int)new FileInfo(filePath).Length,
            new FileManagementParameter(FileManagementRequestParameter.RequestingPath, FileManagementParameterValue<string>.Create(filePathInDevice)))));
    }

    /// <summary>
    /// Announces an upload of the given size to the place the target parameter names, and how it
    /// will be split into packets.
    /// </summary>
    public static CommandParametersInfo UploadNotification(int size, FileManagementParameter target) =>
        new(
            (uint)((size + PayloadChunkSize - 1) / PayloadChunkSize),
            PayloadChunkSize,
            new FileManagement(
                FileManagementCommand.UploadFile,
                target,
                new FileManagementParameter(FileManagementRequestParameter.FileSize, FileManagementParameterValue<int>.Create(size))));
}
