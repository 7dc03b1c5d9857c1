/*
 * Runs log capture, accelerometer capture, file and certificate exchanges, LV-CAN and DTC requests
 * with the device over Link. The methods with bodies here first take _semaphore, so only one
 * command-and-reply exchange uses the link at a time. They release it in finally, and only if it
 * was taken. The usual path builds an AdvancedCommand through _commandFactory, writes it, reads
 * the reply with AdvancedReadInternal, and hands that reply to a parser that yields the Result.
 * Errors travel as failed Results, and a TaskCanceledException is turned into a failed Result
 * carrying its message.
 */
using Configurator.Shared.Functional;
using FMB.Core.Communication.Commands;
using FMB.Core.Communication.Commands.AdvancedCommands;
using FMB.Core.Communication.Interfaces;
using FMB.Core.Communication.Models.FileManagement;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Helpers;
using FMB.Core.Helpers.Enums.AdvancedCommand;
using FMB.Core.Helpers.Enums.FileManagement;
using ResourcesLibrary;
using SerialPortWrapper;
using System.Text;
using AccResult = FMB.Core.Communication.Responses.AdvancedResponses.Parsers.AccResult;

namespace FMB.Core.Communication.ConnectionManagers;

public sealed partial class ConnectionManager : IConnectionManager
{
    /// <summary>
    /// Turns device logging on, gathers text for the logCaptureTimeout window, turns logging off
    /// and returns everything gathered. The returned text may be empty.
    /// </summary>
    public async Task<Result<StringBuilder>> CaptureLog(
        TimeSpan logCaptureTimeout,
        CancellationToken cancellationToken)
    {
        StringBuilder log = new StringBuilder();
        // Stays false if WaitAsync throws while waiting, so finally does not release a semaphore
        // this call never took. Every method below uses the same guard.
        bool lockTaken = false;
        try
        {
            // Waits with the caller's token, so a cancel while queued behind another exchange ends
            // the call before anything is written.
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // The enable command is written before the window starts, so the capture time counts
            // from after the device has been told to log.
            await Link.WriteAsync(EnableLogCommand.Default, cancellationToken).ConfigureAwait(false);
            using (CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                // The window closes after logCaptureTimeout. Because the source is linked, a
                // caller cancel also closes it. A zero window ends the loop before any read,
                // giving empty text between the enable and disable commands.
                linkedSource.CancelAfter(logCaptureTimeout);
                while (!linkedSource.IsCancellationRequested)
                {
                    // Each read stops at a carriage return (byte 13) and is bounded by Timeout. A
                    // quiet link therefore only yields a failed result, and the loop keeps polling
                    // until the window closes. The read is given the caller's token, not the
                    // window's: the helper throws when its token fires, so the window's end is seen
                    // by the loop after the read, and only the caller's cancel throws.
                    Result<Response> result = await ResultTimeoutExtension
                        .ExecuteWithTimeout<Response>(
                            token => Link.ReadAsync(token, [13]),
                            Timeout,
                            "Timeout",
                            cancellationToken)
                        .ToResult("Got nothing")
                        .ConfigureAwait(false);
                    // Failed reads, whether timed out or empty, are dropped, and the loop polls
                    // again. Texts are appended back to back, with no separator added here.
                    if (result.IsSuccess)
                    {
                        log.Append(result.Value.Text);
                    }
                }
            }
            // Uses CancellationToken.None so a caller cancel arriving after the loop cannot stop
            // the disable command from being written.
            await Link.WriteAsync(DisableLogCommand.Default, CancellationToken.None).ConfigureAwait(false);
            return Result.Ok(log);
        }
        catch (TaskCanceledException ex)
        {
            // Any text gathered before the cancel is discarded; only the exception message comes
            // back.
            return Result.Fail<StringBuilder>(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }

    /// <summary>
    /// Starts accelerometer capture on the device. accCaptureTime is sent as a single byte, so
    /// values above 255 wrap; for example, 300 is sent as 44.
    /// </summary>
    public async Task<Result> StartCaptureAcc(int accCaptureTime, CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // The factory's Maybe becomes a failure with "Invalid command" when empty. Writing
            // happens only if the command was built, and the read happens only if the write
            // succeeded. The first failing step ends the chain.
            Result<AdvancedResponse> response = await _commandFactory
                .CreateCommand(CommandId.ACC_START, [(byte)accCaptureTime])
                .ToTaskResult("Invalid command")
                .OnSuccess(command => Link.WriteAsync(command, cancellationToken).OnSuccess(() => AdvancedReadInternal(command, cancellationToken)))
                .ConfigureAwait(false);
            if (response.IsFailure)
            {
                // A failed build, write or read is returned with its own error text.
                return response;
            }
            // Success now depends on the content of the device's reply, as judged by
            // StartAccResponseParser.
            return new StartAccResponseParser(response.Value).GetValue();
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }

    /// <summary>
    /// Does not take _semaphore itself. It only forwards ACC_STOP, with no payload, to
    /// ExecuteAdvancedCommand.
    /// </summary>
    public Task<Result> StopCaptureAcc(CancellationToken cancellationToken) =>
        ExecuteAdvancedCommand(CommandId.ACC_STOP, cancellationToken);

    /// <summary>
    /// Sends ACC_UPLOAD and reads an ACC_UPLOAD_ACK reply that announces how many further packets
    /// follow. It then reads that many packets and parses them together into AccResult entries.
    /// </summary>
    public async Task<Result<List<AccResult>>> UploadAccData(string imei, string logDir, CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            Result<AdvancedCommand> command = _commandFactory.CreateCommand(CommandId.ACC_UPLOAD, 0).ToResult("Invalid command");
            // The first reply is read as ACC_UPLOAD_ACK. ToAdditionalResponsesCount then turns it
            // into the number of packets still to come, checked against Ack. A failure at any step
            // stops before any packet is read.
            Result<int> additionalResponsesCount = await Link.WriteAsync(command.Value, cancellationToken).OnSuccess(() => AdvancedReadInternal(command.Value, ResponseId.ACC_UPLOAD_ACK, cancellationToken))
                .OnSuccess(response => response.ToAdditionalResponsesCount(ResponseId.Ack)).ConfigureAwait(false);
            if (additionalResponsesCount.IsFailure)
            {
                return Result.Fail<List<FMB.Core.Communication.Responses.AdvancedResponses.Parsers.AccResult>>(additionalResponsesCount.Error);
            }
            _log.Debug($"Expected packets: {additionalResponsesCount.Value}");
            List<AdvancedResponse> responses = [];
            // A failed packet read is skipped rather than ending the loop. With a count of 5 and
            // one failed read, four responses reach the parser.
            for (int i = 0; i < additionalResponsesCount.Value; i++)
            {
                await AdvancedReadInternal(command.Value, cancellationToken).OnSuccess(response => responses.Add(response)).ConfigureAwait(false);
            }
            // AccResultParser receives only the packets that arrived, in the order they were read.
            return new AccResultParser(responses).GetValue();
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail<List<AccResult>>(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }

    /// <summary>
    /// Payload is the output id as a byte, followed by 1 to switch it on.
    /// </summary>
    public Task<Result> ToggleOnDout(int id, CancellationToken cancellationToken) =>
        ExecuteAdvancedCommand(CommandId.ACC_TOGGLE_DOUT, [(byte)id, 1], cancellationToken);

    /// <summary>
    /// Same payload as ToggleOnDout, but the second byte is 0 to switch the output off.
    /// </summary>
    public Task<Result> ToggleOffDout(int id, CancellationToken cancellationToken) =>
        ExecuteAdvancedCommand(CommandId.ACC_TOGGLE_DOUT, [(byte)id, 0], cancellationToken);

    /// <summary>
    /// Asks the device for its capture dump listing through a file-management DownloadFile request,
    /// and parses all replies into a FileDumpStructure.
    /// </summary>
    public async Task<Result<FileDumpStructure>> GetDumpFilesStructure(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // The request carries one Download parameter with the byte value 1. Its ToBytes form
            // becomes the USER_DEFINED_DATA payload.
            var downloadCaptureDumpRequest = new Models.FileManagement.FileManagement(
                FileManagementCommand.DownloadFile,
                new FileManagementParameter(FileManagementRequestParameter.Download, FileManagementParameterValue<byte>.Create(1)));
            Result<AdvancedCommand> downloadCommand = _commandFactory.CreateCommand(CommandId.USER_DEFINED_DATA, downloadCaptureDumpRequest.ToBytes()).ToResult("Invalid command");
            if (downloadCommand.IsFailure)
            {
                return Result.Fail<FileDumpStructure>(downloadCommand.Error);
            }
            // Writing and reading are left to GetAdditionalResponses, which is given Ack as the
            // response id. Its list of replies is passed whole to CaptureDumpParser.
            Result<List<AdvancedResponse>> captureDumpResponses = await GetAdditionalResponses(downloadCommand.Value, ResponseId.Ack, cancellationToken).ConfigureAwait(false);
            if (captureDumpResponses.IsFailure)
            {
                return Result.Fail<FileDumpStructure>(captureDumpResponses.Error);
            }
            return new CaptureDumpParser(captureDumpResponses.Value).GetValue();
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail<FileDumpStructure>(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }

    /// <summary>
    /// Asks the device about three certificate files, one request each, and lists those it reports
    /// a path for. The list may be empty if none are reported.
    /// </summary>
    public async Task<Result<List<CertificateInDeviceInfo>>> ListExistingCertificateFiles(CancellationToken cancellationToken)
    {
        // Requests go out in this order: root certificate, device certificate, then private key.
        // The result list keeps the same order.
        var certificateDownloadValues = new[]
        {
            FileManagementRequestParameterDownloadValue.RootCertificate,
            FileManagementRequestParameterDownloadValue.DeviceCertificate,
            FileManagementRequestParameterDownloadValue.DevicePrivateKey,
        };
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            List<CertificateInDeviceInfo> existingCertificateFilesInDevice = [];
            foreach (FileManagementRequestParameterDownloadValue certificateFileType in certificateDownloadValues)
            {
                // Checked between requests, so a cancel ends the call at the next file type with
                // "Operation was cancelled". Entries already found are dropped.
                if (cancellationToken.IsCancellationRequested)
                {
                    return Result.Fail<List<CertificateInDeviceInfo>>("Operation was cancelled");
                }
                // Builds the download request parameters for this one file type. These become the
                // command payload below.
                var existanceCheckCommandParameters = await CertificatesUtils.GenerateDownloadRequestParameters(certificateFileType).ConfigureAwait(false);
                Result<FMB.Core.Communication.Commands.AdvancedCommands.AdvancedCommand> downloadCommand = _commandFactory.CreateCommand(CommandId.USER_DEFINED_DATA, existanceCheckCommandParameters.ToBytes()).ToResult("Invalid command");
                if (downloadCommand.IsFailure)
                {
                    return Result.Fail<List<CertificateInDeviceInfo>>(downloadCommand.Error);
                }
                Result<string> filePathInDevice = await Link.WriteAsync(downloadCommand.Value, cancellationToken)
                    .OnSuccess(() => AdvancedReadInternal(downloadCommand.Value, ResponseId.ACC_USER_DEFINED_DATA, cancellationToken))
                    .OnSuccess(response => new CertificateExistanceInDeviceParser(response).GetValue())
                    .ConfigureAwait(false);
                // A failure for one file type fails the whole call, discarding entries found for
                // earlier types.
                if (filePathInDevice.IsFailure)
                {
                    return Result.Fail<List<CertificateInDeviceInfo>>(filePathInDevice.Error);
                }
                string filePath = filePathInDevice.Value;
                // A null or empty path means the device has no such file; that type is skipped,
                // not treated as an error. If only the root certificate has a path, the list holds
                // one entry.
                if (!string.IsNullOrEmpty(filePath))
                {
                    existingCertificateFilesInDevice.Add(new CertificateInDeviceInfo(filePath, certificateFileType));
                }
            }
            return Result.Ok(existingCertificateFilesInDevice);
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail<List<CertificateInDeviceInfo>>(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }

    /// <summary>
    /// Tells the device a local certificate file is about to be uploaded. Returns the packet count
    /// and chunk size to use, together with the device's parsed acknowledgement.
    /// </summary>
    public async Task<Result<FileUploadInfo>> NotifyDeviceWithUploading(string filePath, CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // Parameters come from the local file at filePath. If they cannot be made, the call
            // fails before anything is written to the link.
            Result<CommandParametersInfo> commandParametersInfo = await CertificatesUtils.GenerateUploadNotificationParameters(filePath, cancellationToken).ConfigureAwait(false);
            if (commandParametersInfo.IsFailure)
            {
                return Result.Fail<FileUploadInfo>(commandParametersInfo.Error);
            }
            var commandParametersInfoValue = commandParametersInfo.Value;
            var uploadNotificationCommand = _commandFactory.CreateCommand(CommandId.USER_DEFINED_DATA, commandParametersInfoValue.CommandParameters.ToBytes()).ToResult("Invalid command");
            if (uploadNotificationCommand.IsFailure)
            {
                return Result.Fail<FileUploadInfo>(uploadNotificationCommand.Error);
            }
            _log.Info("Parsing device ACK to certificate file uploading");
            var certificateUploadingAckValue = await Link.WriteAsync(uploadNotificationCommand.Value, cancellationToken)
                .OnSuccess(() => AdvancedReadInternal(uploadNotificationCommand.Value, ResponseId.ACC_USER_DEFINED_DATA, cancellationToken))
                .OnSuccess(response => new UploadParser(response).GetValue())
                .ConfigureAwait(false);
            if (certificateUploadingAckValue.IsFailure)
            {
                return Result.Fail<FileUploadInfo>(certificateUploadingAckValue.Error);
            }
            _log.Info("ACK was successfully parsed");
            // ExpectedDataPackets and PayloadChunkSize come from the locally generated parameters,
            // not from the device. Only the third value comes from the reply.
            return Result.Ok(new FileUploadInfo(
                commandParametersInfoValue.ExpectedDataPackets,
                commandParametersInfoValue.PayloadChunkSize,
                certificateUploadingAckValue.Value));
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail<FileUploadInfo>(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }

    /// <summary>
    /// Works like NotifyDeviceWithUploading, but builds the notice with UploadFileUtils and passes
    /// an explicit target path on the device.
    /// </summary>
    public async Task<Result<FileUploadInfo>> NotifyDeviceWithUploadingFile(string filePath, string filePathInDevice, CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // Both the local file and the device path feed the notification parameters.
            Result<CommandParametersInfo> commandParametersInfo = await UploadFileUtils.GenerateUploadNotificationParameters(filePath, filePathInDevice, cancellationToken).ConfigureAwait(false);
            if (commandParametersInfo.IsFailure)
            {
                return Result.Fail<FileUploadInfo>(commandParametersInfo.Error);
            }
            var commandParametersInfoValue = commandParametersInfo.Value;
            var uploadNotificationCommand = _commandFactory.CreateCommand(CommandId.USER_DEFINED_DATA, commandParametersInfoValue.CommandParameters.ToBytes()).ToResult("Invalid command");
            if (uploadNotificationCommand.IsFailure)
            {
                return Result.Fail<FileUploadInfo>(uploadNotificationCommand.Error);
            }
            _log.Info("Parsing device ACK to file uploading");
            var fileUploadingAckValue = await Link.WriteAsync(uploadNotificationCommand.Value, cancellationToken)
                .OnSuccess(() => AdvancedReadInternal(uploadNotificationCommand.Value, ResponseId.ACC_USER_DEFINED_DATA, cancellationToken))
                .OnSuccess(response => new UploadParser(response).GetValue())
                .ConfigureAwait(false);
            if (fileUploadingAckValue.IsFailure)
            {
                return Result.Fail<FileUploadInfo>(fileUploadingAckValue.Error);
            }
            _log.Info("ACK was successfully parsed");
            return Result.Ok(new FileUploadInfo(
                commandParametersInfoValue.ExpectedDataPackets,
                commandParametersInfoValue.PayloadChunkSize,
                fileUploadingAckValue.Value));
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail<FileUploadInfo>(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }

    /// <summary>
    /// Asks the device about the file at filePath with a FileInfo request. FileInfoParser turns the
    /// reply into a DeviceFileInfo.
    /// </summary>
    public async Task<Result<DeviceFileInfo>> RequestFileInfo(string filePath, CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // The path travels as a RequestingPath string parameter inside the file-management
            // request.
            var fileInfoRequest = new Models.FileManagement.FileManagement(
                FileManagementCommand.FileInfo,
                new FileManagementParameter(FileManagementRequestParameter.RequestingPath, FileManagementParameterValue<string>.Create(filePath)));
            Result<AdvancedCommand> requestFileInfoCommand = _commandFactory.CreateCommand(CommandId.USER_DEFINED_DATA, fileInfoRequest.ToBytes()).ToResult("Invalid command");
            _log.Info("Parsing device ACK to file uploading");
            Result<DeviceFileInfo> fileInfoRequestValue = await Link.WriteAsync(requestFileInfoCommand.Value, cancellationToken)
                .OnSuccess(() => AdvancedReadInternal(requestFileInfoCommand.Value, ResponseId.ACC_USER_DEFINED_DATA, cancellationToken))
                .OnSuccess(response => new FileInfoParser(response).GetValue())
                .ConfigureAwait(false);
            if (fileInfoRequestValue.IsFailure)
            {
                return Result.Fail<DeviceFileInfo>(fileInfoRequestValue.Error);
            }
            return Result.Ok(fileInfoRequestValue.Value);
        }
        catch (Exception ex)
        {
            // This catch takes every exception, not just cancellation, so any error thrown above
            // becomes a failed Result with its message.
            return Result.Fail<DeviceFileInfo>(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }

    /// <summary>
    /// Reads the LV-CAN program numbers. The whole exchange in PerformLvCanProgramNumbersAsync is
    /// bounded by _blueToothReadRecordsTimeout and by the caller's token.
    /// </summary>
    public async Task<Result<List<ushort>>> GetLvCanProgramNumbers(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // The command has no payload. An empty Maybe from the factory becomes a failure before
            // the link is touched.
            Maybe<AdvancedCommand> maybeCommand = _commandFactory.CreateCommand(CommandId.RQST_LV_CAN_PROGRAM_NUMBER);
            if (maybeCommand.HasNoValue)
            {
                return Result.Fail<List<ushort>>("Error creating RequestLvCanProgramNumbers command.");
            }
            AdvancedCommand command = maybeCommand.Value;
            Result<List<ushort>> result = await ResultTimeoutExtension.ExecuteWithTimeout(
                token => PerformLvCanProgramNumbersAsync(command, token),
                _blueToothReadRecordsTimeout,
                "Task timeout",
                cancellationToken).ConfigureAwait(false);
            // Passes through either the error or the list unchanged.
            return result.IsFailure ? Result.Fail<List<ushort>>(result.Error) : Result.Ok(result.Value);
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail<List<ushort>>(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }

    /// <summary>
    /// Sends RQST_DTC_DATA with payload [1] and runs PerformDtcCommandAsync under a fixed bound of
    /// 10000 instead of a field.
    /// </summary>
    public async Task<Result> GetDtcData(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            Maybe<AdvancedCommand> maybeCommand = _commandFactory.CreateCommand(CommandId.RQST_DTC_DATA, [1]);
            if (maybeCommand.HasNoValue)
            {
                // The error text comes from the localized ErrorCreatingCommand format, with
                // "DtcCommand" filled in.
                return Result.Fail(string.Format(StaticLoc.ErrorCreatingCommand, "DtcCommand"));
            }
            AdvancedCommand command = maybeCommand.Value;
            Result result = await ResultTimeoutExtension.ExecuteWithTimeout(
                ct => PerformDtcCommandAsync(command, ct),
                10000,
                "Task timeout",
                cancellationToken).ConfigureAwait(false);
            // Only success or failure comes back. Whatever PerformDtcCommandAsync reads is not
            // part of this method's result.
            return result.IsFailure ? Result.Fail(result.Error) : Result.Ok();
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }
}
