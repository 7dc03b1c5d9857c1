/*
 * Names log exports; the log file is a .log file inside the output directory.
 */
namespace FMB.Core.DeviceDataExport;

public sealed class LogExport : DeviceDataExportBase
{
	public LogExport(string fmType, string imei, string directory) : base(fmType, imei, directory)
	{
	}

	public override string DataName => "Log";

	public override string LogPath => Path.Combine(OutputDirectory, FormatedName + ".log");
}
