using System.Xml.Serialization;
using Configuration.Generator.Shared.XmlModels.Enums;

namespace Configuration.Generator.Shared.XmlModels.UiControls;

/// <summary>
/// Upload and download of the device file at Path.
/// </summary>
public class FileTransfer : UiControl
{
    [XmlAttribute]
    public TransferType TransferType { get; set; }

    [XmlAttribute]
    public bool AllowDelete { get; set; }
}
