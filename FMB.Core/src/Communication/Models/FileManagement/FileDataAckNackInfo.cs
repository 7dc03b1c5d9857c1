/*
 * Holds a reply's return code and the packet number to resend, exactly as passed in.
 */
namespace FMB.Core.Communication.Models.FileManagement;

public class FileDataAckNackInfo
{
    public FileDataAckNackInfo(byte returnCode, int packetNumberToResend)
    {
        PacketNumberToResend = packetNumberToResend;
        ReturnCode = returnCode;
    }

    public byte ReturnCode { get; private set; }

    public int PacketNumberToResend { get; private set; }
}
