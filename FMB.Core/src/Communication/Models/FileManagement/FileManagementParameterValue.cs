/*
 * Base for parameter values: a type byte and raw bytes, which subclasses serialize.
 */
namespace FMB.Core.Communication.Models.FileManagement;

public abstract class FileManagementParameterValue
{
    public byte ParameterType { get; set; }

    public byte[] ParameterBytes { get; set; }

    public abstract byte[] ToBytes();
}
