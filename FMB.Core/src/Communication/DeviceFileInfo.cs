/*
 * Pairs a device file's timestamp and size; both being zero counts as empty.
 */
namespace FMB.Core.Communication;

public class DeviceFileInfo(int timeStamp, int fileSize)
{
	public int TimeStamp { get; set; } = timeStamp;
	public int FileSize { get; set; } = fileSize;
	public bool IsEmpty => TimeStamp == 0 && FileSize == 0;
}
