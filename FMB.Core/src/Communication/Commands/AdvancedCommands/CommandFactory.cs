/*
 * Builds AdvancedCommand frames. It first resolves the expected response id, either from the
 * argument or by a ProtocolCommands lookup that uses the version and status features stored
 * through the two Update methods. It then takes the next request number, encodes the request id
 * and payload length, and computes a CRC16 over everything except the protocol id. The shorter
 * overloads forward to the full one, defaulting to FMBX and an empty payload. The Update methods
 * should run before CreateCommand so that the lookup sees the current values.
 */
using System;
using FMB.Core.Conventions;
using FMB.Core.Helpers.Extensions;
using Configurator.Shared.Functional;

namespace FMB.Core.Communication.Commands.AdvancedCommands;

internal sealed class CommandFactory
{
    private static readonly ProtocolCommands ProtocolCommands = new();

    /// <summary>
    /// This field is static, so all factory instances share one counter and request ids keep rising
    /// across them.
    /// </summary>
    private static int _requestId;

    /// <summary>
    /// The version stays null until UpdateProtocolVersion is called, and it is passed to the
    /// response lookup as it stands.
    /// </summary>
    private Version _protocolVersion;

    private StatusProtocolFeatures _statusProtocolFeatures;

    public void UpdateProtocolVersion(Version protocolVersion)
    {
        _protocolVersion = protocolVersion;
    }

    public void UpdateStatusProtocolFeatures(StatusProtocolFeatures statusProtocolFeatures)
    {
        _statusProtocolFeatures = statusProtocolFeatures;
    }

    public Maybe<AdvancedCommand> CreateCommand(
        Helpers.Enums.AdvancedCommand.ProtocolId protocolId,
        Helpers.Enums.AdvancedCommand.CommandId commandId,
        int timeoutOverride = 0)
    {
        // This overload takes no responseId, so the expected response always comes from the
        // lookup.
        return CreateCommand(protocolId, commandId, [], timeoutOverride);
    }

    public Maybe<AdvancedCommand> CreateCommand(
        Helpers.Enums.AdvancedCommand.CommandId commandId,
        int timeoutOverride = 0,
        Helpers.Enums.AdvancedCommand.ResponseId? responseId = null)
    {
        return CreateCommand(Helpers.Enums.AdvancedCommand.ProtocolId.FMBX, commandId, [], timeoutOverride, responseId);
    }

    public Maybe<AdvancedCommand> CreateCommand(
        Helpers.Enums.AdvancedCommand.CommandId commandId,
        byte[] payloadBytes,
        int timeoutOverride = 0,
        Helpers.Enums.AdvancedCommand.ResponseId? responseId = null)
    {
        return CreateCommand(
            Helpers.Enums.AdvancedCommand.ProtocolId.FMBX,
            commandId,
            payloadBytes,
            timeoutOverride,
            responseId);
    }

    public Maybe<AdvancedCommand> CreateCommand(
        Helpers.Enums.AdvancedCommand.ProtocolId protocolId,
        Helpers.Enums.AdvancedCommand.CommandId commandId,
        byte[] payloadBytes,
        int timeoutOverride = 0,
        Helpers.Enums.AdvancedCommand.ResponseId? responseId = null)
    {
        // 65535 is the largest ushort, which guarantees that the length cast below cannot
        // truncate. A larger payload yields no command.
        if (payloadBytes.Length > 65535)
            return null;

        // An explicit responseId skips the lookup entirely. When the lookup finds nothing, no
        // command is built.
        var expectedResponseId = responseId ?? ProtocolCommands.Response(commandId, _protocolVersion, _statusProtocolFeatures);

        if (!expectedResponseId.HasValue)
            return null;

        // The counter is incremented only after both checks pass, so a rejected request does not
        // use up an id.
        _requestId++;

        var requestProtocolId = protocolId.Value();

        var requestRequestId = SerialPortWrapper.EndianBitConverter.GetBytes(_requestId);

        var requestCommandId = commandId.Value();

        // The length is encoded as a ushort, which gives a two-byte field.
        var requestPayloadLength = SerialPortWrapper.EndianBitConverter.GetBytes((ushort)payloadBytes.Length);

        var requestComponentsBytes = new byte[
            requestRequestId.Length +
            requestCommandId.Length +
            requestPayloadLength.Length +
            payloadBytes.Length
        ];

        var index = 0;

        Array.Copy(requestRequestId, 0, requestComponentsBytes, index, requestRequestId.Length);
        index += requestRequestId.Length;

        Array.Copy(requestCommandId, 0, requestComponentsBytes, index, requestCommandId.Length);
        index += requestCommandId.Length;

        Array.Copy(requestPayloadLength, 0, requestComponentsBytes, index, requestPayloadLength.Length);
        index += requestPayloadLength.Length;

        Array.Copy(payloadBytes, 0, requestComponentsBytes, index, payloadBytes.Length);

        // The checksum covers request id, command id, payload length and payload in that order.
        // The protocol id is excluded, even though it leads the final frame.
        var requestCrc = SerialPortWrapper.EndianBitConverter.GetBytes(Crc16.ComputeChecksum(requestComponentsBytes));

        return new AdvancedCommand(
            requestProtocolId,
            requestRequestId,
            requestCommandId,
            requestPayloadLength,
            payloadBytes,
            requestCrc,
            expectedResponseId.Value,
            timeoutOverride
        );
    }
}
