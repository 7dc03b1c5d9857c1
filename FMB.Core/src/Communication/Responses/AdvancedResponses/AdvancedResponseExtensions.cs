using Configurator.Shared.Functional;
using AdvancedCommand = FMB.Core.Helpers.Enums.AdvancedCommand;

namespace FMB.Core.Communication.Responses.AdvancedResponses;

public static class AdvancedResponseExtensions
{
    /// <summary>
    /// Reads how many frames follow an acknowledgement that has the given reply id.
    /// </summary>
    public static Result<int> ToAdditionalResponsesCount(this AdvancedResponse response, AdvancedCommand.ResponseId responseId) =>
        response.ResponseId == responseId && AckResponse.TryParse(response, out var count)
            ? Result.Ok(count)
            : Result.Fail<int>("Invalid acknowledgement");

    /// <summary>
    /// Reads a reply whose first payload byte is the device's status: 0 for success, anything else
    /// an error code.
    /// </summary>
    public static Result ToDeviceStatus(this AdvancedResponse response) =>
        response.Payload.Length == 0 ? Result.Fail(ResourcesLibrary.StaticLoc.NoResponseFromDevice)
        : response.Payload[0] != 0 ? Result.Fail(string.Format(ResourcesLibrary.StaticLoc.GotErrorWithCodeFromDevice, response.Payload[0]))
        : Result.Ok();
}
