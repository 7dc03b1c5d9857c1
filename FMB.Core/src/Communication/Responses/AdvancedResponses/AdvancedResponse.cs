/*
 * Splits a binary reply into a fixed header, a payload and a trailing two-byte CRC, and checks
 * that CRC on demand.
 */
using System;
using AdvancedCommand = FMB.Core.Helpers.Enums.AdvancedCommand;
using SerialPortWrapper;
using System.Linq;

namespace FMB.Core.Communication.Responses.AdvancedResponses;

/// <summary>
/// Advanced command response abstraction.
/// </summary>
public sealed class AdvancedResponse : IAdvancedResponse
{
    private readonly byte[] _crcBytes = new byte[2];
    private readonly byte[] _payloadLengthBytes = new byte[2];
    private readonly byte[] _protocolIdBytes = new byte[4];
    private readonly byte[] _requestIdBytes = new byte[4];
    private readonly byte[] _responseIdBytes = new byte[2];

    public AdvancedResponse(byte[] binary)
    {
        Binary = binary;
        // The 14 bytes are the header (4 protocol id, 4 request id, 2 response id, 2 payload
        // length) plus the CRC. A shorter reply gets an empty payload and its header is never
        // read.
        if (binary.Length < 14)
        {
            Payload = Array.Empty<byte>();
            return;
        }

        Buffer.BlockCopy(binary, 0, _protocolIdBytes, 0, 4);
        Buffer.BlockCopy(binary, 4, _requestIdBytes, 0, 4);
        Buffer.BlockCopy(binary, 8, _responseIdBytes, 0, 2);
        Buffer.BlockCopy(binary, 10, _payloadLengthBytes, 0, 2);
        // The payload is clipped to the bytes actually present: a 20-byte reply that declares 10
        // payload bytes copies only 6, and IsValid later rejects it. The CRC is taken from the
        // last two bytes whatever the declared length.
        var payloadLength = Math.Min((int)PayloadLength, binary.Length - 14);
        Payload = new byte[payloadLength];
        Buffer.BlockCopy(binary, 12, Payload, 0, payloadLength);
        Buffer.BlockCopy(binary, binary.Length - 2, _crcBytes, 0, 2);
    }

    public byte[] Binary { get; }

    public AdvancedCommand.ResponseId ResponseId => (AdvancedCommand.ResponseId)EndianBitConverter.ToUInt16(_responseIdBytes, 0);

    public ushort PayloadLength => EndianBitConverter.ToUInt16(_payloadLengthBytes, 0);

    public byte[] Payload { get; }

    public ushort Crc => EndianBitConverter.ToUInt16(_crcBytes, 0);

    public bool IsValid
    {
        get
        {
            if (Binary.Length < 14 || Payload.Length != PayloadLength)
            {
                return false;
            }

            // The checksum covers the request id, response id, length and payload, but not the
            // protocol id.
            var calculatedCrc = Crc16.ComputeChecksum(_requestIdBytes.Concat(_responseIdBytes).Concat(_payloadLengthBytes).Concat(Payload).ToArray());
            return Crc == calculatedCrc;
        }
    }
}
