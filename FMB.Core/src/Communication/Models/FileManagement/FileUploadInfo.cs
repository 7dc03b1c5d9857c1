/*
 * Upload settings: the expected packet count, the payload chunk size and the packet count before
 * an ack, all fixed at construction.
 */
namespace FMB.Core.Communication.Models.FileManagement;

public class FileUploadInfo
{
    public FileUploadInfo(uint expectedDataPackets, ushort payloadChunkSize, byte numberOfPacketsBeforeAck)
    {
        NumberOfPacketsBeforeAck = numberOfPacketsBeforeAck;
        PayloadChunkSize = payloadChunkSize;
        ExpectedDataPackets = expectedDataPackets;
    }

    public uint ExpectedDataPackets { get; private set; }

    public ushort PayloadChunkSize { get; private set; }

    public byte NumberOfPacketsBeforeAck { get; private set; }
}
