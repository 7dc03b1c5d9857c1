/*
 * Builds the bytes of a file management request: one command byte, then each parameter's bytes in
 * list order.
 */
using FMB.Core.Helpers.Enums.FileManagement;

namespace FMB.Core.Communication.Models.FileManagement;

public class FileManagement
{
    public FileManagement(FileManagementCommand fileManagementCommand, params FileManagementParameter[] fileManagementParameter)
    {
        FileManagementCommand = fileManagementCommand;
        FileManagementParameters = fileManagementParameter.ToList();
    }

    public FileManagementCommand FileManagementCommand { get; }

    public List<FileManagementParameter> FileManagementParameters { get; }

    /// <summary>
    /// The first pass serializes every parameter and adds up their lengths so the array can be
    /// sized exactly; the second pass copies them after byte 0. For example, parameters of 5 and 4
    /// bytes give a 10-byte request, with the second parameter starting at index 6. With no
    /// parameters, the result is just the command byte.
    /// </summary>
    public byte[] ToBytes()
    {
        var commandParametersSize = 0;
        var parameterBytes = new List<byte[]>();
        foreach (var fileManagementParameter in FileManagementParameters)
        {
            var parameter = fileManagementParameter.ToBytes();
            commandParametersSize += parameter.Length;
            parameterBytes.Add(parameter);
        }

        var request = new byte[commandParametersSize + 1];
        request[0] = (byte)FileManagementCommand;
        var currentIndex = 1;
        foreach (var parameter in parameterBytes)
        {
            Buffer.BlockCopy(parameter, 0, request, currentIndex, parameter.Length);
            currentIndex += parameter.Length;
        }

        return request;
    }
}
