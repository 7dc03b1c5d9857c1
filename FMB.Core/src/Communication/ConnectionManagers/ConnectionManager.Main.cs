/*
 * Drives the byte-level exchanges with one device. Every public method takes the semaphore, writes
 * a command to the link, reads the reply under a time limit and parses it, then releases the
 * semaphore in a finally block. Text commands read one line through ExchangeLine, while advanced
 * commands read a binary frame through AdvancedReadInternal, which checks the frame's validity and
 * reply id. Private helpers take no lock of their own, and in the code shown they run inside a
 * public method that holds it. A cancellation surfaces as a failed Result, and Connect and
 * Disconnect then close the link without a token.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using FMB.Core.Communication.Commands;
using FMB.Core.Communication.Commands.AdvancedCommands;
using FMB.Core.Communication.Commands.KeywordCommands;
using FMB.Core.Communication.Commands.StoreConfiguration;
using FMB.Core.Communication.Interfaces;
using FMB.Core.Communication.Models.FileManagement;
using FMB.Core.Communication.ResponseHandlers;
using FMB.Core.Communication.Responses;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Conventions;
using FMB.Core.Helpers;
using NLog;
using SerialPortWrapper;
using CommandId = FMB.Core.Helpers.Enums.AdvancedCommand.CommandId;
using ResponseId = FMB.Core.Helpers.Enums.AdvancedCommand.ResponseId;

namespace FMB.Core.Communication.ConnectionManagers;

/// <summary>
/// Talks to one device over one link: text commands that end in a carriage return and binary
/// advanced frames. Every exchange holds the semaphore, so replies never interleave.
/// </summary>
public sealed partial class ConnectionManager : IConnectionManager
{
    /// <summary>
    /// Header of an advanced reply: protocol id, request id, reply id and payload length.
    /// </summary>
    private const int AdvancedHeaderLength = 12;

    /// <summary>
    /// Milliseconds for reading the whole configuration, and for the reset-to-default exchange
    /// together with its save.
    /// </summary>
    private const int ConfigurationTimeout = 15000;

    /// <summary>
    /// Held for the whole write and read sequence of a public method, including multi-step ones
    /// such as storing. No other command can therefore slip between a parameter batch and its save.
    /// </summary>
    private readonly AsyncSemaphore _semaphore = new();
    private readonly CommandFactory _commandFactory = new();
    private readonly Logger _log = LogManager.GetCurrentClassLogger();
    private readonly int _serialPortReadRecordsTimeout = 20000;
    private readonly int _blueToothReadRecordsTimeout = 60000;

    public ConnectionManager(ILink link, ILogInListResponseHandler logInListResponseHandler)
    {
        Link = link;
        LogInListResponseHandler = logInListResponseHandler;
    }

    /// <summary>
    /// How long a reply may take, in milliseconds, when the exchange sets no time of its own.
    /// </summary>
    private int Timeout { get; } = 2000;

    /// <summary>
    /// The same link object is kept for the manager's whole life; Connect opens it and Disconnect
    /// closes it.
    /// </summary>
    private ILink Link { get; }

    private ILogInListResponseHandler LogInListResponseHandler { get; }

    /// <summary>
    /// Opens the port, asks the device to enter configuration mode (it answers
    /// &lt;CFG_CONNECT&gt;) and reads its info. The link is closed again when any step fails.
    /// </summary>
    public async Task<Result<DeviceInfo>> Connect(string portName, CancellationToken cancellationToken)
    {
        // lockTaken stays false when WaitAsync itself is cancelled, so the finally block releases
        // only a semaphore that was actually acquired. Every public method below follows the same
        // pattern.
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // The reply must contain "<CFG_CONNECT>\r". Any other text fails with "Bad connect
            // response" without reading the info.
            var result = await Link.Connect(portName, cancellationToken)
                .OnSuccess(() => ExchangeLine(ConnectCommand.Default, "Connect command timeout", cancellationToken))
                .OnSuccess(response => response.Text.Contains("<CFG_CONNECT>\r")
                    ? ReadDeviceInfo(cancellationToken)
                    : Task.FromResult(Result.Fail<DeviceInfo>("Bad connect response")))
                .ConfigureAwait(false);

            // A failure at any step, including a wrong reply, closes the link, so the port is not
            // left open for the next attempt.
            if (result.IsFailure)
            {
                await Link.Disconnect(cancellationToken).ConfigureAwait(false);
            }

            return result;
        }
        catch (TaskCanceledException ex)
        {
            // The caller's token is already cancelled here, so the link is closed with
            // CancellationToken.None, which the same cancellation cannot stop.
            await Link.Disconnect(CancellationToken.None).ConfigureAwait(false);
            return Result.Fail<DeviceInfo>(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }

    public async Task<Result<DeviceInfo>> GetDeviceInfo(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // Reads the info on the already open link; no connect line is sent first.
            return await ReadDeviceInfo(cancellationToken).ConfigureAwait(false);
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail<DeviceInfo>(ex.Message);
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
    /// Leaves configuration mode; the device answers &lt;CFG_DISCONNECTED&gt;. The link is closed
    /// whatever the answer.
    /// </summary>
    public async Task<Result> Disconnect(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // The link is closed right after the exchange, whether it timed out, failed or
            // answered, and only then is the answer judged. A wrong answer therefore still leaves
            // the link closed.
            var result = await ExchangeLine(DisconnectCommand.Default, "Disconnect command timeout", cancellationToken)
                .ConfigureAwait(false);
            await Link.Disconnect(cancellationToken).ConfigureAwait(false);

            return result.IsFailure ? result
                : result.Value.Text.Contains("<CFG_DISCONNECTED>\r") ? Result.Ok()
                : Result.Fail("Bad disconnect response");
        }
        catch (TaskCanceledException ex)
        {
            await Link.Disconnect(CancellationToken.None).ConfigureAwait(false);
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
    /// Reads every parameter the device holds; the reply counts its own rows.
    /// </summary>
    public async Task<Result<List<ResponseValue>>> ReadConfiguration(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // The whole configuration arrives in one read within the 15000 ms configuration
            // timeout. ReadAsync is called here without the carriage-return byte that ExchangeLine
            // passes.
            return await Link.WriteAsync(ReadConfigurationCommand.Default, cancellationToken)
                .OnSuccess(() => ResultTimeoutExtension
                    .ExecuteWithTimeout(token => Link.ReadAsync(token), ConfigurationTimeout, cancellationToken: cancellationToken)
                    .ToResult("Failed to read configuration"))
                .OnSuccess(response => ReadConfigurationResponse.GetResponseValues(response).ToResult("Failed to get parameters"))
                .ConfigureAwait(false);
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail<List<ResponseValue>>(ex.Message);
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
    /// Writes the parameters in batches, each of which the device must acknowledge with its
    /// parameter count, then saves them; the save must answer 1.
    /// </summary>
    public async Task<Result> StoreConfiguration(Dictionary<int, object> parameters, int timeout, CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // SetParametersCommand.Create splits the parameters into commands. The first value of
            // each reply is that command's parameter count as text, so a batch of 50 parameters
            // must be answered with "50".
            foreach (var command in SetParametersCommand.Create(parameters.Select(x => new SetParameter(x.Key, x.Value))))
            {
                var count = await ExchangeLine(command, "Set parameters timeout", cancellationToken, timeout)
                    .OnSuccess(response => SetParametersResponse.GetResponseValues(response).FirstOrDefault()?.Value as string)
                    .ConfigureAwait(false);
                // A failed or miscounted batch ends the store before Save runs.
                if (count.IsFailure)
                {
                    return count;
                }

                if (count.Value != command.ParameterCount.ToString())
                {
                    return Result.Fail("Bad set parameters command response");
                }
            }

            // Save runs under the same lock and with the caller's timeout.
            return await Save(timeout, cancellationToken).ConfigureAwait(false);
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
    /// Restores the default configuration (the device answers &lt;DEFAULT_CFG_END&gt;) and saves it.
    /// </summary>
    public async Task<Result> ResetToDefault(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // Both the reset and the save after it use the 15000 ms configuration timeout.
            var reset = await ExchangeLine(ResetToDefaultCommand.Default, "Reset to default timeout", cancellationToken, ConfigurationTimeout)
                .ConfigureAwait(false);
            if (reset.IsFailure)
            {
                return reset;
            }

            // Unlike connect, the whole line must equal "<DEFAULT_CFG_END>\r". Any other text
            // fails without saving.
            return reset.Value.Text == "<DEFAULT_CFG_END>\r"
                ? await Save(ConfigurationTimeout, cancellationToken).ConfigureAwait(false)
                : Result.Fail("Reset failed");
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
    /// Runs one keyword command (status, login, set, change, remove or unlock) and reads the
    /// keyword state the device answers with.
    /// </summary>
    public async Task<Result<KeywordInfo>> ExecuteKeywordCommand(ICommand command, CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // The command object alone decides what is sent, and KeywordResponse parses the
            // keyword state from the reply line; a line it cannot parse fails.
            return await ExchangeLine(command, "Keyword command timeout", cancellationToken)
                .OnSuccess(response => KeywordResponse.GetResponseValues(response).ToResult("Bad keyword response"))
                .ConfigureAwait(false);
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail<KeywordInfo>(ex.Message);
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
    /// Stops the device's log output, so the next replies are not mixed with log lines.
    /// </summary>
    public async Task<Result> DisableLog(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // Only writes the command; no reply is read here.
            return await Link.WriteAsync(DisableLogCommand.Default, cancellationToken).ConfigureAwait(false);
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
    /// Asks a device locked by too many wrong keywords for the code that identifies the lock.
    /// </summary>
    public async Task<Result<string>> GetUnlockCode(CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // The trailing carriage return is trimmed, so the code comes back as bare text.
            return await ExchangeLine(GetKeywordUnlockCommand.Default, "Unlock code timeout", cancellationToken)
                .OnSuccess(response => response.Text.TrimEnd('\r'))
                .ConfigureAwait(false);
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail<string>(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }

    public async Task<Result<SimOperationInfo>> SimPinOperation(SimPinOperationCode operationCode, string currentPin, string newPin,
        CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // SIM PIN operations get 10000 ms instead of the 2000 ms default.
            return await ExchangeLine(new SimPinOperationCommand(operationCode, currentPin, newPin), "SIM PIN timeout", cancellationToken, 10000)
                .OnSuccess(response => SimOperationResponse.GetResponseValues(response).ToResult("Bad SIM PIN response"))
                .ConfigureAwait(false);
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail<SimOperationInfo>(ex.Message);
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
    /// Sends one advanced command and reads its reply, checked against the expected reply id.
    /// </summary>
    public async Task<Result<AdvancedResponse>> ExecuteAdvancedRequest(CommandId commandId, byte[] payload, int timeoutOverride,
        ResponseId? responseId, CancellationToken cancellationToken)
    {
        bool lockTaken = false;
        try
        {
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            lockTaken = true;
            // A command the factory cannot build fails with the localized creation error before
            // anything is written. Otherwise the reply is read only after a successful write.
            return await _commandFactory.CreateCommand(commandId, payload, timeoutOverride, responseId)
                .ToTaskResult(string.Format(ResourcesLibrary.StaticLoc.ErrorCreatingCommand, commandId))
                .OnSuccess(command => Link.WriteAsync(command, cancellationToken)
                    .OnSuccess(() => AdvancedReadInternal(command, cancellationToken)))
                .ConfigureAwait(false);
        }
        catch (TaskCanceledException ex)
        {
            return Result.Fail<AdvancedResponse>(ex.Message);
        }
        finally
        {
            if (lockTaken)
            {
                _semaphore.Release();
            }
        }
    }

    private Task<Result> ExecuteAdvancedCommand(CommandId commandId, CancellationToken cancellationToken) =>
        ExecuteAdvancedCommand(commandId, [], cancellationToken);

    /// <summary>
    /// Awaiting turns the typed result into a plain Result, dropping the reply. The overload above
    /// sends an empty payload.
    /// </summary>
    private async Task<Result> ExecuteAdvancedCommand(CommandId commandId, byte[] payload, CancellationToken cancellationToken) =>
        await ExecuteAdvancedRequest(commandId, payload, 0, null, cancellationToken).ConfigureAwait(false);

    /// <summary>
    /// Reads up to byte 13, the carriage return that ends a text reply. A timeout of 0 or less
    /// means the 2000 ms default, and a read that yields nothing becomes a failure carrying
    /// timeoutMessage.
    /// </summary>
    private Task<Result<Response>> ExchangeLine(ICommand command, string timeoutMessage, CancellationToken cancellationToken, int timeout = 0) =>
        Link.WriteAsync(command, cancellationToken)
            .OnSuccess(() => ResultTimeoutExtension
                .ExecuteWithTimeout(token => Link.ReadAsync(token, [13]), timeout > 0 ? timeout : Timeout, cancellationToken: cancellationToken)
                .ToResult(timeoutMessage));

    /// <summary>
    /// The info is read without the carriage-return terminator, and always within the 2000 ms
    /// default.
    /// </summary>
    private Task<Result<DeviceInfo>> ReadDeviceInfo(CancellationToken cancellationToken) =>
        Link.WriteAsync(InfoCommand.Default, cancellationToken)
            .OnSuccess(() => ResultTimeoutExtension
                .ExecuteWithTimeout(token => Link.ReadAsync(token), Timeout, cancellationToken: cancellationToken)
                .ToResult("Info command timeout"))
            .OnSuccess(response => InfoResponse.GetResponseValues(response).ToResult("Failed to get info"));

    /// <summary>
    /// Needs the caller to hold the lock; StoreConfiguration and ResetToDefault both call it inside
    /// theirs.
    /// </summary>
    private async Task<Result> Save(int timeout, CancellationToken cancellationToken)
    {
        var saved = await ExchangeLine(StoreConfigurationCommand.Default, "Save command timeout", cancellationToken, timeout)
            .OnSuccess(response => StoreConfigurationResponse.GetResponseValues(response).ToResult("No response"))
            .ConfigureAwait(false);

        // The first reply value must be the text "1". A missing value, or any other text such as
        // "0", fails.
        return saved.IsFailure ? saved
            : saved.Value.FirstOrDefault()?.Value as string == "1" ? Result.Ok()
            : Result.Fail("Save command failed");
    }

    /// <summary>
    /// Reads with the reply id the command itself expects.
    /// </summary>
    private Task<Result<AdvancedResponse>> AdvancedReadInternal(AdvancedCommand command, CancellationToken cancellationToken) =>
        AdvancedReadInternal(command, command.ExpectedResponseId, cancellationToken);

    /// <summary>
    /// Reads one advanced frame: the fixed header first, then as many bytes as it announces plus
    /// the CRC. A frame with a bad CRC or another reply id fails.
    /// </summary>
    private async Task<Result<AdvancedResponse>> AdvancedReadInternal(AdvancedCommand command, ResponseId responseId,
        CancellationToken cancellationToken)
    {
        // An override above 0 wins; otherwise the 2000 ms default applies. The limit covers the
        // header and body reads together.
        var timeout = command.TimeoutOverride > 0 ? command.TimeoutOverride : Timeout;
        var frame = await ResultTimeoutExtension.ExecuteWithTimeout(async token =>
            {
                var header = await Link.ReadAsync(token, AdvancedHeaderLength).ConfigureAwait(false);
                if (header.HasNoValue)
                {
                    return Result.Fail<byte[]>(ResourcesLibrary.StaticLoc.NoResponseFromDevice);
                }

                // Header bytes 10 and 11 carry the payload length, and 2 more bytes follow for the
                // CRC. A header that announces 20 payload bytes is therefore followed by 22 bytes,
                // for a 34-byte frame.
                var rest = await Link.ReadAsync(token, EndianBitConverter.ToUInt16(header.Value.Bytes, 10) + 2).ConfigureAwait(false);
                return rest.HasNoValue
                    ? Result.Fail<byte[]>(ResourcesLibrary.StaticLoc.NoResponseFromDevice)
                    : Result.Ok(header.Value.Bytes.Concat(rest.Value.Bytes).ToArray());
            }, timeout, ResourcesLibrary.StaticLoc.NoResponseFromDevice, cancellationToken)
            .ConfigureAwait(false);
        if (frame.IsFailure)
        {
            return Result.Fail<AdvancedResponse>(frame.Error);
        }

        // IsValid is checked before the reply id, so a damaged frame fails as invalid whatever id
        // it claims.
        var response = new AdvancedResponse(frame.Value);
        if (!response.IsValid)
        {
            return Result.Fail<AdvancedResponse>("Invalid response");
        }

        // A valid frame with another reply id fails, and the message names both ids.
        return response.ResponseId == responseId
            ? Result.Ok(response)
            : Result.Fail<AdvancedResponse>($"Unexpected response {response.ResponseId}, expected {responseId}");
    }

    /// <summary>
    /// Sends the command, reads the acknowledgement that counts the frames to follow, then reads
    /// them all.
    /// </summary>
    private async Task<Result<List<AdvancedResponse>>> GetAdditionalResponses(AdvancedCommand command, ResponseId ackId,
        CancellationToken cancellationToken)
    {
        // The acknowledgement is read with ackId, not the command's expected id. Its count then
        // decides how many further frames are read with the expected id, and a count of 0 gives an
        // empty list.
        var count = await Link.WriteAsync(command, cancellationToken)
            .OnSuccess(() => AdvancedReadInternal(command, ackId, cancellationToken))
            .OnSuccess(response => response.ToAdditionalResponsesCount(ackId))
            .ConfigureAwait(false);
        if (count.IsFailure)
        {
            return Result.Fail<List<AdvancedResponse>>(count.Error);
        }

        var responses = new List<AdvancedResponse>();
        for (var i = 0; i < count.Value; i++)
        {
            // Any frame that fails ends the loop, and the frames read before it are dropped.
            var response = await AdvancedReadInternal(command, cancellationToken).ConfigureAwait(false);
            if (response.IsFailure)
            {
                return Result.Fail<List<AdvancedResponse>>(response.Error);
            }

            responses.Add(response.Value);
        }

        return Result.Ok(responses);
    }

    private static Maybe<BluetoothControlInfo> GetBluetoothControlInfo(Response response) =>
        BluetoothControlResponse.GetResponseValues(response);

    private static IEnumerable<ResponseValue> ParseBleDevices(AdvancedResponse response) =>
        BleDiscoverResponse.GetValues(response);

    /// <summary>
    /// Size of the next packet: a full chunk, or whatever is left at the end. For a 450-byte file
    /// at offset 400 with chunk size 100, 50 bytes are taken.
    /// </summary>
    private static int DetermineBytesToTake(int fileLength, int offset, ushort chunkSize) =>
        Math.Min(chunkSize, fileLength - offset);

    /// <summary>
    /// One upload packet: its number (already in network order) followed by the data. Packets
    /// between acknowledgements get no reply.
    /// </summary>
    private Task<Result> SendPacketToDevice(int packNumber, byte[] payload, CancellationToken cancellationToken) =>
        _commandFactory.CreateCommand(packNumber == System.Net.IPAddress.HostToNetworkOrder(1) ? CommandId.FileDataStart : CommandId.FileData,
                BitConverter.GetBytes(packNumber).Concat(payload).ToArray())
            .ToTaskResult("Invalid command")
            .OnSuccess(command => Link.WriteAsync(command, cancellationToken));

    /// <summary>
    /// Sends the packet that closes a group and reads the device's acknowledgement. When the
    /// device asks for a packet again, the packets from that one up to this one are sent again.
    /// </summary>
    private async Task<Result> HandleUploadingAck(byte[] fileBytes, FileUploadInfo uploadInfo, int currentPacketNumber, int offset,
        CancellationToken cancellationToken)
    {
        // Allows up to 4 rounds: the first send plus 3 resends.
        const int maxResends = 3;
        // Packet numbers arrive in network order and are turned back to host order for counting.
        // The first round therefore sends only the closing packet itself.
        var firstPacket = System.Net.IPAddress.NetworkToHostOrder(currentPacketNumber);
        for (var attempt = 0; attempt <= maxResends; attempt++)
        {
            for (var packet = firstPacket; packet <= System.Net.IPAddress.NetworkToHostOrder(currentPacketNumber); packet++)
            {
                // offset is where the closing packet's data starts, and earlier packets lie whole
                // chunks before it. With closing packet 5, chunk size 100 and offset 400, a
                // request to resend packet 3 sends packets 3, 4 and 5 from offsets 200, 300 and
                // 400.
                var packetOffset = offset - (System.Net.IPAddress.NetworkToHostOrder(currentPacketNumber) - packet) * uploadInfo.PayloadChunkSize;
                // Each packet number goes back to network order before sending, and
                // SendPacketToDevice compares it in that order.
                var sent = await SendPacketToDevice(System.Net.IPAddress.HostToNetworkOrder(packet),
                    fileBytes.Skip(packetOffset).Take(DetermineBytesToTake(fileBytes.Length, packetOffset, uploadInfo.PayloadChunkSize)).ToArray(),
                    cancellationToken).ConfigureAwait(false);
                if (sent.IsFailure)
                {
                    return sent;
                }
            }

            var ack = await ReadUploadAck(cancellationToken).ConfigureAwait(false);
            if (ack.IsFailure)
            {
                return ack;
            }

            // Return code 0 means the device holds everything up to the closing packet.
            if (ack.Value.ReturnCode == 0)
            {
                return Result.Ok();
            }

            // A resend number outside 1 to the closing packet cannot be served, so the return code
            // is reported as a refusal.
            if (ack.Value.PacketNumberToResend < 1 || ack.Value.PacketNumberToResend > System.Net.IPAddress.NetworkToHostOrder(currentPacketNumber))
            {
                return Result.Fail($"The device refused the upload with code {ack.Value.ReturnCode}");
            }

            // The next round restarts at the requested packet and runs up to the closing packet
            // again.
            firstPacket = ack.Value.PacketNumberToResend;
        }

        // Reached only when the device still asks for packets after the third resend.
        return Result.Fail("The device kept asking for packets again");
    }

    /// <summary>
    /// An upload acknowledgement: a return code (0 = all received) and the number of the packet to
    /// send again.
    /// </summary>
    private async Task<Result<FileDataAckNackInfo>> ReadUploadAck(CancellationToken cancellationToken)
    {
        // The command is never written. It only carries the FileDataAckNack reply id that
        // AdvancedReadInternal checks the frame against.
        var command = _commandFactory.CreateCommand(CommandId.FileData, [], 0, ResponseId.FileDataAckNack);
        var response = await AdvancedReadInternal(command.Value, cancellationToken).ConfigureAwait(false);
        // Payload byte 0 is the return code, and bytes 1 to 4 hold the packet number to resend,
        // read with EndianBitConverter. A payload of fewer than 5 bytes fails.
        return response.IsFailure ? Result.Fail<FileDataAckNackInfo>(response.Error)
            : response.Value.Payload.Length < 5 ? Result.Fail<FileDataAckNackInfo>("Invalid upload acknowledgement")
            : Result.Ok(new FileDataAckNackInfo(response.Value.Payload[0], EndianBitConverter.ToInt32(response.Value.Payload, 1)));
    }

    /// <summary>
    /// Sends a download request and reads the reply that describes the file. When the device
    /// first acknowledges with a frame count, that acknowledgement is read before the reply.
    /// </summary>
    private async Task<Result<DownloadItem>> GetDownloadItem(AdvancedCommand command, CancellationToken cancellationToken,
        bool shouldReceiveAdditionalResponses)
    {
        // A failed write ends the request before anything is read.
        var written = await Link.WriteAsync(command, cancellationToken).ConfigureAwait(false);
        if (written.IsFailure)
        {
            return Result.Fail<DownloadItem>(written.Error);
        }

        // When the device sends one, the acknowledgement's frame count is read and must parse, but
        // it is not used further. Only the single file-management reply that follows is parsed.
        if (shouldReceiveAdditionalResponses)
        {
            var ack = await AdvancedReadInternal(command, ResponseId.Ack, cancellationToken)
                .OnSuccess(response => response.ToAdditionalResponsesCount(ResponseId.Ack))
                .ConfigureAwait(false);
            if (ack.IsFailure)
            {
                return Result.Fail<DownloadItem>(ack.Error);
            }
        }

        // FileDownloadAckParser turns that reply into the DownloadItem whose missing chunks the
        // caller then fills.
        return await AdvancedReadInternal(command, ResponseId.FileManagementRequestResponse, cancellationToken)
            .OnSuccess(response => new FileDownloadAckParser(response).GetValue())
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Clearing DTC data takes the same path as the other DTC commands.
    /// </summary>
    private Task<Result> PerformClearDtcDataAsync(AdvancedCommand advancedCommand, CancellationToken cancellationToken) =>
        PerformDtcCommandAsync(advancedCommand, cancellationToken);

    /// <summary>
    /// Starts the device's CAN scan; the reply's first byte is the device status, 0 for success.
    /// </summary>
    private async Task<Result> PerformCanScanAsync(AdvancedCommand advancedCommand, CancellationToken cancellationToken) =>
        (await Link.WriteAsync(advancedCommand, cancellationToken)
            .OnSuccess(() => AdvancedReadInternal(advancedCommand, cancellationToken))
            .ConfigureAwait(false))
            .OnSuccess(response => response.ToDeviceStatus());
}
