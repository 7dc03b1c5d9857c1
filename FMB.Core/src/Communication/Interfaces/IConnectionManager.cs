/*
 * Declares the contract for working with one connected device. Every operation is asynchronous and
 * reports success or failure through a Result, and most also carry a typed payload. Almost all
 * members take a cancellation token, and the interface also inherits IBluetoothDiscoverable. The
 * operations cover connecting, configuration, text and advanced commands, log and accelerometer
 * capture, outputs, file transfer, DTC and CAN work, and reboot. Two synchronous setters take a
 * protocol version and status protocol features; they have no token and return no Result.
 */
using System.Text;
using Configurator.Shared.Functional;
using FMB.Core.Communication.Models;
using FMB.Core.Communication.Models.FileManagement;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Conventions;
using SerialPortWrapper;
using CommandId = FMB.Core.Helpers.Enums.AdvancedCommand.CommandId;
using ResponseId = FMB.Core.Helpers.Enums.AdvancedCommand.ResponseId;

namespace FMB.Core.Communication.Interfaces;

/// <summary>
/// Every exchange with one connected device, over its link.
/// </summary>
public interface IConnectionManager : IBluetoothDiscoverable
{
    /// <summary>
    /// Connecting yields the same DeviceInfo type that GetDeviceInfo returns.
    /// </summary>
    Task<Result<DeviceInfo>> Connect(string portName, CancellationToken cancellationToken);
    Task<Result<DeviceInfo>> GetDeviceInfo(CancellationToken cancellationToken);
    Task<Result> Disconnect(CancellationToken cancellationToken);
    Task<Result<List<ResponseValue>>> ReadConfiguration(CancellationToken cancellationToken);
    /// <summary>
    /// Parameters are keyed by int with untyped values, the same shape that
    /// IPresetManager.TryGetParametersChanges produces.
    /// </summary>
    Task<Result> StoreConfiguration(Dictionary<int, object> parameters, int timeout, CancellationToken cancellationToken);
    Task<Result> ResetToDefault(CancellationToken cancellationToken);
    Task<Result<KeywordInfo>> ExecuteKeywordCommand(ICommand command, CancellationToken cancellationToken);
    Task<Result> DisableLog(CancellationToken cancellationToken);
    Task<Result<string>> GetUnlockCode(CancellationToken cancellationToken);
    Task<Result<SimOperationInfo>> SimPinOperation(SimPinOperationCode operationCode, string currentPin, string newPin, CancellationToken cancellationToken);
    /// <summary>
    /// responseId is nullable, so a caller may pass null when no particular response id is given.
    /// </summary>
    Task<Result<AdvancedResponse>> ExecuteAdvancedRequest(CommandId commandId, byte[] payload, int timeoutOverride, ResponseId? responseId, CancellationToken cancellationToken);

    Task<Result<StringBuilder>> CaptureLog(TimeSpan logCaptureTimeout, CancellationToken cancellationToken);
    Task<Result> StartCaptureAcc(int accCaptureTime, CancellationToken cancellationToken);
    Task<Result> StopCaptureAcc(CancellationToken cancellationToken);
    /// <summary>
    /// Yields AccResult samples, the type AccResultParser builds from accelerometer responses.
    /// </summary>
    Task<Result<List<AccResult>>> UploadAccData(string imei, string logDir, CancellationToken cancellationToken);
    Task<Result> ToggleOnDout(int id, CancellationToken cancellationToken);
    Task<Result> ToggleOffDout(int id, CancellationToken cancellationToken);
    Task<Result<FileDumpStructure>> GetDumpFilesStructure(CancellationToken cancellationToken);
    Task<Result<List<CertificateInDeviceInfo>>> ListExistingCertificateFiles(CancellationToken cancellationToken);
    /// <summary>
    /// Both notify variants return a FileUploadInfo, which HandleFileDataSending takes along with
    /// the file bytes.
    /// </summary>
    Task<Result<FileUploadInfo>> NotifyDeviceWithUploading(string filePath, CancellationToken cancellationToken);
    Task<Result<FileUploadInfo>> NotifyDeviceWithUploadingFile(string filePath, string filePathInDevice, CancellationToken cancellationToken);
    Task<Result<DeviceFileInfo>> RequestFileInfo(string filePath, CancellationToken cancellationToken);
    Task<Result<List<ushort>>> GetLvCanProgramNumbers(CancellationToken cancellationToken);
    Task<Result> GetDtcData(CancellationToken cancellationToken);

    Task<Result> ClearDtcData(CancellationToken cancellationToken);
    Task<Result> CanScanAsync(CancellationToken cancellationToken);
    Task<Result> ExecuteLockCommand(TstLock tstLock, CommandId commandId, CancellationToken cancellationToken);
    Task<Result> HandleFileDataSending(byte[] fileBytes, FileUploadInfo uploadInfo, CancellationToken cancellationToken);
    /// <summary>
    /// shouldReceiveAdditionalResponses defaults to false, so callers that omit it get the false
    /// case; it is the only parameter placed after the token.
    /// </summary>
    Task<Result<DownloadItem>> DownloadFileFromPath(string filePath, CancellationToken cancellationToken, bool shouldReceiveAdditionalResponses = false);
    Task<Result> SendDownloadCompletedAck(bool isSuccess, CancellationToken cancellationToken);
    Task<Result> DeleteFilesFromDevice(string path, CancellationToken cancellationToken);
    /// <summary>
    /// Takes the index of one missing chunk and returns a single DownloadChunk, not a whole file.
    /// </summary>
    Task<Result<DownloadChunk>> CaptureDump(int missingChunk, CancellationToken cancellationToken);
    void UpdateProtocolVersion(Version protocolVersion);
    void UpdateStatusProtocolFeatures(StatusProtocolFeatures statusProtocolFeatures);
    Task<Result> Reboot(CancellationToken cancellationToken);
    /// <summary>
    /// Returns login ids as unsigned 64-bit values, the same shape ILogInListResponseHandler
    /// produces.
    /// </summary>
    Task<Result<ICollection<ulong>>> GetLogInIds(CancellationToken cancellationToken);
    Task<Result> ExitBlueNrgTranspMode(CancellationToken cancellationToken);
}
