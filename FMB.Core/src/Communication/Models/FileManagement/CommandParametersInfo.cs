/*
 * Groups a file management command with the number of data packets expected and the payload chunk
 * size, all fixed once built.
 */
namespace FMB.Core.Communication.Models.FileManagement;

public class CommandParametersInfo
{
    public CommandParametersInfo(uint expectedDataPackets, ushort payloadChunkSize, FileManagement commandParameters)
    {
        CommandParameters = commandParameters;
        PayloadChunkSize = payloadChunkSize;
        ExpectedDataPackets = expectedDataPackets;
    }

    public uint ExpectedDataPackets { get; private set; }

    public ushort PayloadChunkSize { get; private set; }

    public FileManagement CommandParameters { get; private set; }
}
