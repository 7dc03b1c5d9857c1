/*
 * Describes a certificate format for upload: its header and footer text, its file extension and
 * the upload parameter value it maps to. Only Extension can be changed after construction.
 */
using FMB.Core.Helpers.Enums.FileManagement;

namespace FMB.Core.Communication.Models.FileManagement;

internal class CertificateFileType
{
    public CertificateFileType(string header, string footer, string extension, FileManagementRequestParameterUploadValue type)
    {
        Header = header;
        Footer = footer;
        Extension = extension;
        Type = type;
    }

    public string Header { get; private set; }

    public string Footer { get; private set; }

    public string Extension { get; set; }

    public FileManagementRequestParameterUploadValue Type { get; private set; }
}
