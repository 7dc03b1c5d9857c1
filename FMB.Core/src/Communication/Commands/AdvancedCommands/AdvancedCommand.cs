/*
 * Holds one request frame as six separate byte segments, together with the response id the caller
 * expects and a timeout override. The constructor also concatenates the segments once into Bytes,
 * the single array that exposes the whole frame for the ICommand interface. The order is fixed:
 * protocol id, request id, command id, payload length, payload and CRC. The segment values are
 * taken as given; the CRC is not computed or checked here.
 */
using System;
using SerialPortWrapper;

namespace FMB.Core.Communication.Commands.AdvancedCommands;

public sealed class AdvancedCommand : ICommand
{
    public AdvancedCommand(
        byte[] protocolId,
        byte[] requestId,
        byte[] commandId,
        byte[] payloadLength,
        byte[] payloadBytes,
        byte[] crc,
        Helpers.Enums.AdvancedCommand.ResponseId expectedResponseId,
        int timeoutOverride = 0)
    {
        ProtocolId = protocolId;
        RequestId = requestId;
        CommandId = commandId;
        PayloadLength = payloadLength;
        PayloadBytes = payloadBytes;
        Crc = crc;
        ExpectedResponseId = expectedResponseId;
        TimeoutOverride = timeoutOverride;

        // The segment properties keep references to the caller's arrays, while Bytes is a new
        // copy. Changing an input array after construction therefore shows in its segment property
        // but not in Bytes.
        Bytes = CreateArray(protocolId, requestId, commandId, payloadLength, payloadBytes, crc);
    }

    public byte[] ProtocolId { get; }

    public byte[] RequestId { get; }

    public byte[] CommandId { get; }

    public byte[] PayloadLength { get; }

    public byte[] PayloadBytes { get; }

    public byte[] Crc { get; }

    public int TimeoutOverride { get; }

    public Helpers.Enums.AdvancedCommand.ResponseId ExpectedResponseId { get; }

    public byte[] Bytes { get; }

    private static byte[] CreateArray(byte[] protocolId, byte[] requestId, byte[] commandId, byte[] payloadLength,
        byte[] payloadBytes, byte[] crc)
    {
        // Every segment must be non-null; an empty array is allowed and adds zero bytes to the
        // frame.
        ArgumentNullException.ThrowIfNull(protocolId, nameof(protocolId));
        ArgumentNullException.ThrowIfNull(requestId, nameof(requestId));
        ArgumentNullException.ThrowIfNull(commandId, nameof(commandId));
        ArgumentNullException.ThrowIfNull(payloadLength, nameof(payloadLength));
        ArgumentNullException.ThrowIfNull(payloadBytes, nameof(payloadBytes));
        ArgumentNullException.ThrowIfNull(crc, nameof(crc));

        // The frame length is the sum of the segment lengths. For example, segments of 1, 4, 2, 2,
        // 3 and 2 bytes give a 14-byte array.
        var array = new byte[
            protocolId.Length +
            requestId.Length +
            commandId.Length +
            payloadLength.Length +
            payloadBytes.Length +
            crc.Length
        ];

        var index = 0;

        // Each copy starts at the running index and then moves it past the segment. In the example
        // above, the request id fills indexes 1 to 4 and the command id starts at 5.
        Array.Copy(protocolId, 0, array, index, protocolId.Length);
        index += protocolId.Length;

        Array.Copy(requestId, 0, array, index, requestId.Length);
        index += requestId.Length;

        Array.Copy(commandId, 0, array, index, commandId.Length);
        index += commandId.Length;

        Array.Copy(payloadLength, 0, array, index, payloadLength.Length);
        index += payloadLength.Length;

        Array.Copy(payloadBytes, 0, array, index, payloadBytes.Length);
        index += payloadBytes.Length;

        // The CRC is the final segment, so the index is not advanced after it.
        Array.Copy(crc, 0, array, index, crc.Length);

        return array;
    }
}
