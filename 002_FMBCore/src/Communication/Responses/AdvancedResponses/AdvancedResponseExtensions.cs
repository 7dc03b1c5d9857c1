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
}
