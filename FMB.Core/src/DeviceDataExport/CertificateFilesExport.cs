/*
 * Names certificate file exports; the log path is the bare formatted name, with no directory or
 * extension.
 */
namespace FMB.Core.DeviceDataExport;

public sealed class CertificateFilesExport : DeviceDataExportBase
{
	public CertificateFilesExport(string fmType, string imei, string directory) : base(fmType, imei, directory)
	{
	}

	public override string DataName => "Certificate_Files";

	public override string LogPath => FormatedName;
}
