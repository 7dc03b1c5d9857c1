/*
 * Runs device operations over the shared Link. Each operation builds an advanced command through
 * _commandFactory, writes it, reads the matching response with AdvancedReadInternal and turns the
 * reply into a Result. Most public methods hold _semaphore for the whole write and read exchange,
 * so requests from different callers do not interleave; HandleFileDataSending, GetLogInIds, the
 * two protocol update methods and the private helpers do not take it. A download starts with
 * DownloadFileFromPath, which gets a DownloadItem and then reads its chunks in order; CaptureDump
 * re-requests one chunk and SendDownloadCompletedAck reports the outcome. Uploads send numbered
 * packets and route every Nth packet, and the last one, through HandleUploadingAck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using FMB.Core.Communication.Commands;
using FMB.Core.Communication.Commands.AdvancedCommands;
using FMB.Core.Communication.Events.CertificateUpload;
using FMB.Core.Communication.Events.FileDownload;
using FMB.Core.Communication.Interfaces;
using FMB.Core.Communication.Models;
using FMB.Core.Communication.Models.FileManagement;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Conventions;
using FMB.Core.EventMessenger;
using FMB.Core.Helpers;
using FMB.Core.Helpers.Enums;
using FMB.Core.Helpers.Enums.AdvancedCommand;
using FMB.Core.Helpers.Enums.FileManagement;
using SerialPortWrapper;
using AdvancedCommand = FMB.Core.Helpers.Enums.AdvancedCommand;

namespace FMB.Core.Communication.ConnectionManagers;

public sealed partial class ConnectionManager : IConnectionManager
{
    /// <summary>
    /// Sends the DTC command with the single parameter byte 3 and runs the exchange in
    /// PerformClearDtcDataAsync, bounded by ExecuteWithTimeout with the value 10000 and also ended
    /// by the caller's token.
    /// </summary>
    public async Task<Result> ClearDtcData(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            // finally releases the semaphore only once the wait has taken it, so a cancelled wait
            // leaves another caller's hold in place. The same pattern is used in every method here
            // that waits on it.
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            var commandCreateResult = _commandFactory.CreateCommand(AdvancedCommand.CommandId.DtcCommand, [3]);

            // An empty result from the factory ends the call with a localized error naming the
            // command. lockTaken is already true at this point, so finally still releases the
            // semaphore.
            if (commandCreateResult.HasNoValue)
            {
                return Result.Fail(string.Format(ResourcesLibrary.StaticLoc.ErrorCreatingCommand, "DtcCommand"));
            }

            var command = commandCreateResult.Value;

            var result = await ResultTimeoutExtension.ExecuteWithTimeout(
                    token => PerformClearDtcDataAsync(command, token),
                    10000,
                    "Task timeout",
                    cancellationToken)
                .ConfigureAwait(false);

            // Rewraps the inner outcome as a new plain Result and keeps only its Error.
            return result.IsFailure ? Result.Fail(result.Error) : Result.Ok();
        }
        catch (TaskCanceledException e)
        {
            // A TaskCanceledException from any awaited step becomes a failed Result carrying the
            // exception message. Other exception types are not caught and propagate to the caller.
            return Result.Fail(e.Message);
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
    /// Follows the same lock, create and timeout shape as ClearDtcData, but the scan command takes
    /// no parameters and PerformCanScanAsync does the exchange.
    /// </summary>
    public async Task<Result> CanScanAsync(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            var commandCreateResult = _commandFactory.CreateCommand(AdvancedCommand.CommandId.ScanCommand);

            if (commandCreateResult.HasNoValue)
            {
                return Result.Fail(string.Format(ResourcesLibrary.StaticLoc.ErrorCreatingCommand, "ScanCommand"));
            }

            var command = commandCreateResult.Value;

            var result = await ResultTimeoutExtension.ExecuteWithTimeout(
                    token => PerformCanScanAsync(command, token),
                    10000,
                    "Task timeout",
                    cancellationToken)
                .ConfigureAwait(false);

            return result.IsFailure ? Result.Fail(result.Error) : Result.Ok();
        }
        catch (TaskCanceledException e)
        {
            return Result.Fail(e.Message);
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
    /// Builds a payload from tstLock that depends on commandId, then writes the command, reads the
    /// reply and hands it to TstLockCommandsResponseParser.GetValue. Any failure along the way is
    /// logged before it is returned.
    /// </summary>
    public async Task<Result> ExecuteLockCommand(TstLock tstLock, AdvancedCommand.CommandId commandId,
        CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // Stays null for any commandId other than the four handled below, and is then passed
            // to the factory as null.
            byte[]? concatenatedBytes = null;

            if (commandId == AdvancedCommand.CommandId.ConnectToLock)
            {
                // ConnectToLock payload is the lock number byte, the type byte, then the ASCII
                // text of the MAC value. For example, lock 2 with type 1 and the text "AA:BB"
                // gives 02 01 followed by five ASCII bytes.
                var part1 = new byte[] { (byte)tstLock.Number };
                var part2 = new byte[] { (byte)tstLock.SelectedType.GetValue() };
                var part3 = System.Text.Encoding.ASCII.GetBytes($"{tstLock.MacAddress.GetValue()}");

                concatenatedBytes = [.. part1, .. part2, .. part3];
            }

            if (commandId == AdvancedCommand.CommandId.UpdateLockStatus ||
                commandId == AdvancedCommand.CommandId.UnlockLock)
            {
                concatenatedBytes = [(byte)tstLock.Number];
            }

            if (commandId == AdvancedCommand.CommandId.LockPasswordChange)
            {
                // Password change payload is the lock number byte, then the current and new
                // passwords as ASCII. The two passwords are joined with no separator or length
                // prefix between them.
                var part1 = new byte[] { (byte)tstLock.Number };
                var part2 = System.Text.Encoding.ASCII.GetBytes(tstLock.PasswordModel.CurrentPassword);
                var part3 = System.Text.Encoding.ASCII.GetBytes(tstLock.PasswordModel.NewPassword);

                concatenatedBytes = [.. part1, .. part2, .. part3];
            }

            // Each OnSuccess step runs only if the step before it succeeded. The first failure,
            // whether in command creation, the write, the read or the parse, becomes the returned
            // result.
            var result = await _commandFactory.CreateCommand(commandId, concatenatedBytes)
                .ToTaskResult("Invalid command")
                .OnSuccess(command => Link.WriteAsync(command, cancellationToken)
                    .OnSuccess(() => AdvancedReadInternal(command, cancellationToken))
                    .OnSuccess(TstLockCommandsResponseParser.GetValue)).ConfigureAwait(false);

            if (result.IsFailure)
            {
                _log.Error(result.Error);
            }

            return result;
        }
        catch (TaskCanceledException e)
        {
            return Result.Fail(e.Message);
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
    /// Streams fileBytes as numbered packets of PayloadChunkSize bytes. Cancellation is checked
    /// only between packets. This method does not take _semaphore itself.
    /// </summary>
    public async Task<Result> HandleFileDataSending(
        byte[] fileBytes, FileUploadInfo uploadInfo, CancellationToken cancellationToken)
    {
        var offset = 0;
        // A value of 0 means no intermediate acknowledgements. Using ExpectedDataPackets as the
        // interval then leaves only the final packet going through the ack path.
        var packetsBeforeAck = uploadInfo.NumberOfPacketsBeforeAck != 0
            ? uploadInfo.NumberOfPacketsBeforeAck
            : uploadInfo.ExpectedDataPackets;

        // Packet numbers start at 1, and the loop runs until ExpectedDataPackets inclusive.
        var packetNumber = 1;
        while (packetNumber <= uploadInfo.ExpectedDataPackets)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Result.Fail("File uploading was cancelled");
            }

            // The device receives the number in network byte order. On a little-endian host,
            // packet 1 becomes the int 0x01000000.
            var nextPacketNumber = IPAddress.HostToNetworkOrder(packetNumber);

            Messenger.Instance.Send(new CertificateUploadingChunkEventArgs(
                currentChunk: packetNumber,
                totalChunks: (int)uploadInfo.ExpectedDataPackets));

            // With 10 packets and an interval of 4, packets 4, 8 and 10 go through
            // HandleUploadingAck and the other seven are sent directly. Packet 10 takes the ack
            // path because it is the last packet.
            if (packetNumber != uploadInfo.ExpectedDataPackets && packetNumber % packetsBeforeAck != 0)
            {
                var dataLength =
                    DetermineBytesToTake(fileBytes.Length, offset, uploadInfo.PayloadChunkSize);

                // Only the slice starting at offset is sent, with the length given by
                // DetermineBytesToTake. Any failure stops the upload immediately.
                var packetRes = await SendPacketToDevice(
                    packNumber: nextPacketNumber,
                    payload: fileBytes.Skip(offset).Take(dataLength).ToArray(),
                    cancellationToken: cancellationToken).ConfigureAwait(false);

                if (packetRes.IsFailure)
                {
                    return packetRes;
                }
            }
            else
            {
                // The ack path receives the whole file and the current offset rather than a
                // prepared slice.
                var ackRes = await HandleUploadingAck(
                        fileBytes: fileBytes,
                        uploadInfo: uploadInfo,
                        currentPacketNumber: nextPacketNumber,
                        offset: offset,
                        cancellationToken: cancellationToken)
                    .ConfigureAwait(false);

                if (ackRes.IsFailure)
                {
                    return ackRes;
                }
            }

            // Advances by a full chunk on each pass, so packet n always starts at (n-1) times
            // PayloadChunkSize. With a chunk size of 512, packet 3 starts at offset 1024.
            offset += uploadInfo.PayloadChunkSize;
            packetNumber++;
        }

        return Result.Ok();
    }

    /// <summary>
    /// Requests a file by path, then reads ExpectedChunkCount chunk responses in order and appends
    /// each one to the DownloadItem. The whole transfer runs under a single hold of _semaphore, so
    /// no other locking operation can run between chunks.
    /// </summary>
    public async Task<Result<DownloadItem>> DownloadFileFromPath(
        string filePath, CancellationToken cancellationToken, bool shouldReceiveAdditionalResponses = false)
    {
        var parameters = new FileManagement(
            FileManagementCommand.DownloadFile,
            new[] { new FileManagementParameter(
                FileManagementRequestParameter.RequestingPath,
                FileManagementParameterValue<string>.Create(filePath)) });

        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;

            var commandResult = _commandFactory
                .CreateCommand(AdvancedCommand.CommandId.FileManagement, parameters.ToBytes(), 240000)
                .ToResult("Invalid command");

            if (commandResult.IsFailure)
            {
                return Result.Fail<DownloadItem>(commandResult.Error);
            }

            var downloadCommand = commandResult.Value;

            // shouldReceiveAdditionalResponses is passed through to GetDownloadItem. A failure
            // there ends the download before any chunk is read.
            var initializeRes = await GetDownloadItem(
                    downloadCommand, cancellationToken, shouldReceiveAdditionalResponses)
                .ConfigureAwait(false);

            if (initializeRes.IsFailure)
            {
                return Result.Fail<DownloadItem>(initializeRes.Error);
            }

            var downloadItem = initializeRes.Value;
            _log.Info($"Waiting for {downloadItem.ExpectedChunkCount} chunks");

            // All chunks are read against the same download command with the expected response id
            // FileDownloadChunk. A single failed read or parse abandons the item and returns only
            // the error.
            for (var count = 0; count < downloadItem.ExpectedChunkCount; count++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return Result.Fail<DownloadItem>("Capture dump canceled");
                }

                // Progress counts from 1 while the debug log counts from 0. For the first of 5
                // chunks, the event reports 1 of 5 and the log reports chunk 0.
                Messenger.Instance.Send(new CaptureChunkEventArgs(
                    currentChunk: count + 1,
                    totalChunks: (int)downloadItem.ExpectedChunkCount));

                _log.Debug($"Reading chunk: {count}");

                var chunkResponse = await AdvancedReadInternal(
                        downloadCommand,
                        AdvancedCommand.ResponseId.FileDownloadChunk, cancellationToken)
                    .OnSuccess(response => new FileDownloadChunkParser(response).GetValue())
                    .ConfigureAwait(false);

                if (chunkResponse.IsFailure)
                {
                    return Result.Fail<DownloadItem>(chunkResponse.Error);
                }

                // Chunks are added in the order they arrive, and the item is returned only after
                // all of them are added.
                downloadItem.AddChunk(chunkResponse.Value);
            }

            return Result.Ok(downloadItem);
        }
        catch (TaskCanceledException e)
        {
            return Result.Fail<DownloadItem>(e.Message);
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
    /// Reports the download outcome with one status byte, 0 on success and 3 otherwise. The command
    /// is written only, and no reply is read.
    /// </summary>
    public async Task<Result> SendDownloadCompletedAck(bool isSuccess, CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            var completedCommandResult = _commandFactory
                .CreateCommand(AdvancedCommand.CommandId.FileDownloadAck, [isSuccess ? (byte)0 : (byte)3])
                .ToTaskResult("Invalid command");

            return await completedCommandResult
                .OnSuccess(command => Link.WriteAsync(command, cancellationToken))
                .ConfigureAwait(false);
        }
        catch (TaskCanceledException e)
        {
            return Result.Fail(e.Message);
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
    /// Sends a RemoveFile request for the path. The caller gets Ok only after the write, the
    /// FileDelete read and the ack parse all succeed.
    /// </summary>
    public async Task<Result> DeleteFilesFromDevice(string path, CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;

            var deleteParameters = new FileManagement(
                FileManagementCommand.RemoveFile,
                new[] { new FileManagementParameter(
                    FileManagementRequestParameter.RequestingPath,
                    FileManagementParameterValue<string>.Create(path)) });

            // The command is built while the lock is held, and any failed creation returns before
            // anything is written.
            var deleteCommand = _commandFactory
                .CreateCommand(AdvancedCommand.CommandId.FileManagement, deleteParameters.ToBytes())
                .ToResult("InvalidCommand");

            if (deleteCommand.IsFailure)
            {
                return Result.Fail(deleteCommand.Error);
            }

            _log.Info("Parsing ACK to delete request");
            // Succeeds only when the device's ACK reports the file removed.
            var parsedResponse = (await Link.WriteAsync(deleteCommand.Value, cancellationToken)
                .OnSuccess(() => AdvancedReadInternal(deleteCommand.Value, AdvancedCommand.ResponseId.FileDelete,
                    cancellationToken))
                .ConfigureAwait(false))
                .OnSuccess(response => new FileDeleteAckParser(response).GetValue());

            if (parsedResponse.IsFailure)
            {
                return Result.Fail(parsedResponse.Error);
            }

            return Result.Ok();
        }
        catch (TaskCanceledException e)
        {
            return Result.Fail(e.Message);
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
    /// Asks the device to resend one chunk by number and returns the parsed chunk. It sends
    /// FileDownloadAck with _serialPortReadRecordsTimeout, then reads a FileDownloadChunk response.
    /// </summary>
    public async Task<Result<DownloadChunk>> CaptureDump(
        int missingChunk,
        CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            _log.Debug($"Repeating chunk: {missingChunk}");

            // The parameter block is 5 bytes: byte 0 holds 2 and bytes 1 to 4 hold the 4 bytes
            // EndianBitConverter produces for missingChunk.
            var parameters = new byte[5];
            parameters[0] = 2;
            Buffer.BlockCopy(EndianBitConverter.GetBytes(missingChunk), 0, parameters, 1, 4);

            return await _commandFactory
                .CreateCommand(AdvancedCommand.CommandId.FileDownloadAck, parameters, _serialPortReadRecordsTimeout)
                .ToTaskResult("Invalid command")
                .OnSuccess(command => Link.WriteAsync(command, cancellationToken)
                    .OnSuccess(() => AdvancedReadInternal(command, AdvancedCommand.ResponseId.FileDownloadChunk, cancellationToken)
                        .OnSuccess(response => new FileDownloadChunkParser(response).GetValue())))
                .ConfigureAwait(false);
        }
        catch (TaskCanceledException e)
        {
            return Result.Fail<DownloadChunk>(e.Message);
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
    /// Forwards the version to _commandFactory without taking _semaphore.
    /// </summary>
    public void UpdateProtocolVersion(Version protocolVersion)
    {
        _commandFactory.UpdateProtocolVersion(protocolVersion);
    }

    /// <summary>
    /// Forwards the features to _commandFactory without taking _semaphore.
    /// </summary>
    public void UpdateStatusProtocolFeatures(StatusProtocolFeatures statusProtocolFeatures)
    {
        _commandFactory.UpdateStatusProtocolFeatures(statusProtocolFeatures);
    }

    /// <summary>
    /// Writes the predefined reboot command under the lock and returns the write result. No reply
    /// is read.
    /// </summary>
    public async Task<Result> Reboot(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            return await Link.WriteAsync(RebootCommand.Default, cancellationToken).ConfigureAwait(false);
        }
        catch (TaskCanceledException e)
        {
            return Result.Fail(e.Message);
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
    /// Runs without _semaphore and without a timeout wrapper. It reads a LoginListIDs response, and
    /// LogInListResponseHandler turns the raw response into the id collection.
    /// </summary>
    public async Task<Result<ICollection<ulong>>> GetLogInIds(CancellationToken cancellationToken)
    {
        var commandRes = _commandFactory.CreateCommand(AdvancedCommand.CommandId.LoginListIDs);
        if (commandRes.HasNoValue)
        {
            return Result.Fail<ICollection<ulong>>("Error creating RequestLoginListIds command.");
        }

        var command = commandRes.Value;

        await Link.WriteAsync(command, cancellationToken);

        var readResult =
            await AdvancedReadInternal(command, AdvancedCommand.ResponseId.LoginListIDs, cancellationToken)
                .ConfigureAwait(false);

        if (readResult.IsFailure)
        {
            return Result.Fail<ICollection<ulong>>("Error creating RequestLoginListIds command.");
        }

        var logInList = readResult.Value;
        return LogInListResponseHandler.HandleResponse(logInList);
    }

    /// <summary>
    /// Tries up to three times to leave transparent mode. Each attempt writes the exit command and
    /// reads a reply within Timeout. It returns Ok as soon as a reply's Text contains
    /// ExitTranspModeCommand.Response.
    /// </summary>
    public async Task<Result> ExitBlueNrgTranspMode(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // Every attempt overwrites this, so after the loop it holds the outcome of the third
            // attempt.
            Result<Response> resultRes = default;

            for (var i = 0; i < 3; i++)
            {
                resultRes = await Link.WriteAsync(ExitTranspModeCommand.Default, cancellationToken)
                    .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(
                        token => Link.ReadAsync(
                            token,
                            [13]),
                        Timeout,
                        "Exit transparent mode timeout",
                        cancellationToken)
                    .ToResult("Failed to exit transparent mode"))
                    .ConfigureAwait(false);

                if (resultRes.IsSuccess && resultRes.Value.Text.Contains(ExitTranspModeCommand.Response))
                {
                    return Result.Ok();
                }
            }

            // If the last attempt got a reply without the expected text, the result is a success
            // and has no Error of its own.
            return Result.Fail(resultRes.IsFailure ? resultRes.Error : "Failed to exit transparent mode");
        }
        catch (TaskCanceledException e)
        {
            return Result.Fail(e.Message);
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
    /// Polls the device for LVCAN program numbers. Each round writes the command, reads and parses
    /// the reply, and waits 2000 ms before the next round, until a terminal state is reached or the
    /// token is cancelled.
    /// </summary>
    private async Task<Result<List<ushort>?>> PerformLvCanProgramNumbersAsync(
        Commands.AdvancedCommands.AdvancedCommand advancedCommand, CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            await Link.WriteAsync(advancedCommand, token);
            var readResult =
                await AdvancedReadInternal(advancedCommand, AdvancedCommand.ResponseId.GetLVCANProgramNumbers, token)
                    .ConfigureAwait(false);

            if (readResult.IsFailure)
            {
                return Result.Fail<List<ushort>?>(readResult.Error);
            }

            var programNumberResponse = ProgramNumberResponseParser.GetValue(readResult.Value);

            // Each listed state ends the poll. Any other state falls through to the delay and a
            // new round.
            switch (programNumberResponse.Value.State)
            {
                case ProgramNumberState.InvalidResponse:
                    return Result.Fail<List<ushort>?>("Invalid response");
                case ProgramNumberState.CanBusNotConnected:
                    return Result.Fail<List<ushort>?>("CAN bus not connected");
                case ProgramNumberState.Timeout:
                    return Result.Fail<List<ushort>?>("Timeout");
                case ProgramNumberState.Complete:
                    return Result.Ok(programNumberResponse.Value.Numbers);
            }

            // If the token is cancelled during this delay, Task.Delay throws
            // TaskCanceledException, and the exception leaves this method instead of becoming a
            // Result.
            await Task.Delay(2000, token);
        }

        // Reached only when the token is already cancelled at the check that starts a round.
        return Result.Fail<List<ushort>?>("Task timeout");
    }

    /// <summary>
    /// Reads a DtcResponse and treats its first payload byte as a status. An empty payload is
    /// reported as no response from the device.
    /// </summary>
    private async Task<Result> PerformDtcCommandAsync(Commands.AdvancedCommands.AdvancedCommand advancedCommand, CancellationToken cancellationToken)
    {
        await Link.WriteAsync(advancedCommand, cancellationToken);
        var readResult =
            await AdvancedReadInternal(advancedCommand, AdvancedCommand.ResponseId.DtcResponse, cancellationToken)
                .ConfigureAwait(false);

        if (readResult.IsFailure)
        {
            return Result.Fail(readResult.Error);
        }

        if (readResult.Value.Payload.Length == 0)
        {
            return Result.Fail(ResourcesLibrary.StaticLoc.NoResponseFromDevice);
        }

        var fieldValue = readResult.Value.Payload[0];
        // A status of 0 means success, and any other value is returned as an error code. For
        // example, payload [5, …] fails with a message carrying code 5.
        return fieldValue != 0
            ? Result.Fail(string.Format(ResourcesLibrary.StaticLoc.GotErrorWithCodeFromDevice, fieldValue))
            : Result.Ok();
    }
}
