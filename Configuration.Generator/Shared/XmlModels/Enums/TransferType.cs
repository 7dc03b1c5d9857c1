namespace Configuration.Generator.Shared.XmlModels.Enums;

/// <summary>
/// Which directions a file transfer control offers.
/// </summary>
public enum TransferType
{
    Both,
    Upload,
    Download
}
