/*
 * Names accelerometer exports; their log is a .log file beside the output directory, not inside
 * it.
 */
namespace FMB.Core.DeviceDataExport;

internal sealed class AccelerometerExport : DeviceDataExportBase
{
	public AccelerometerExport(string fmType, string imei, string directory) : base(fmType, imei, directory)
	{
	}

	public override string DataName => "Accelerometer";

	public override string LogPath => $"{OutputDirectory}.log";
}
