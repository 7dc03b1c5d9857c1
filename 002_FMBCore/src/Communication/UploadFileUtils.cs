using Configurator.Shared.Functional;
using FMB.Core.Communication.Models.FileManagement;
using FMB.Core.Helpers.Enums.FileManagement;

namespace FMB.Core.Communication;

/// <summary>
/// Builds the request that announces a file upload to a path on the device.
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

        var size = (int)new FileInfo(filePath).Length;
        return Task.FromResult(Result.Ok(new CommandParametersInfo(
            (uint)((size + PayloadChunkSize - 1) / PayloadChunkSize),
            PayloadChunkSize,
            new FileManagement(
                FileManagementCommand.UploadFile,
                new FileManagementParameter(FileManagementRequestParameter.RequestingPath, FileManagementParameterValue<string>.Create(filePathInDevice)),
                new FileManagementParameter(FileManagementRequestParameter.FileSize, FileManagementParameterValue<int>.Create(size))))));
    }
}
