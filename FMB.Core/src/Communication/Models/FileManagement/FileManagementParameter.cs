/*
 * Serializes one request parameter as a two-byte parameter id followed by the bytes of its value.
 */
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Helpers.Enums.FileManagement;

namespace FMB.Core.Communication.Models.FileManagement;

public class FileManagementParameter
{
    public FileManagementParameter(FileManagementRequestParameter fileManagementRequestParameter, FileManagementParameterValue parameterValue)
    {
        FileManagementRequestParameter = fileManagementRequestParameter;
        ParameterValue = parameterValue;
    }

    public FileManagementRequestParameter FileManagementRequestParameter { get; }

    public FileManagementParameterValue ParameterValue { get; }

    /// <summary>
    /// The id is converted as a short, and the first two bytes of the converter's output are
    /// copied, in whatever byte order ValueToBytesDataConverter produces. For example, a 4-byte
    /// value gives a 6-byte result with the value starting at index 2.
    /// </summary>
    public byte[] ToBytes()
    {
        var converter = new ValueToBytesDataConverter<short>();
        var fileManagementRequestParameterBytes = converter.Convert((short)FileManagementRequestParameter);
        var commandBytes = ParameterValue.ToBytes();
        var parameter = new byte[commandBytes.Length + 2];
        Buffer.BlockCopy(fileManagementRequestParameterBytes, 0, parameter, 0, 2);
        Buffer.BlockCopy(commandBytes, 0, parameter, 2, commandBytes.Length);
        return parameter;
    }
}
