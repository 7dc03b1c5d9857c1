/*
 * Derives every path of a device data export from the target directory, the device type, the IMEI,
 * the subclass's data name and a timestamp taken at construction. The name takes the form
 * yyyy_MM_dd_HH_mm_ss_FmType_Imei_DataName. The output folder and the zip sit side by side in the
 * directory, and the .cfg file goes inside the folder.
 */
namespace FMB.Core.DeviceDataExport;

public abstract class DeviceDataExportBase
{
	protected DeviceDataExportBase(string fmType, string imei, string directory)
	{
		FmType = fmType;
		Imei = imei;
		Directory = directory;
		// Local time is captured once, so every path of one export shares the same name.
		DateTime = System.DateTime.Now;
	}

	public string FmType { get; }
	public string Imei { get; }
	public string Directory { get; }
	public DateTime DateTime { get; }

	public string DateTimeString => DateTime.ToString("yyyy_MM_dd_HH_mm_ss");

	public string FormatedName => $"{DateTimeString}_{FmType}_{Imei}_{DataName}";

	public string OutputDirectory => Path.Combine(Directory, FormatedName);

	public string CfgPath => Path.Combine(OutputDirectory, FormatedName + ".cfg");

	public string ZipPath => Path.Combine(Directory, FormatedName + ".zip");

	public abstract string DataName { get; }

	public abstract string LogPath { get; }
}
