using Configurator.Shared.Functional;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    /// <summary>
    /// Reads a single parameter reply that carries a flag: the parameter id, its type tag and one
    /// value byte, where anything but 0 is true.
    /// </summary>
    public static class BoolValueParser
    {
        public static Result<bool> Parse(AdvancedResponse response) =>
            response is { IsValid: true, Payload.Length: >= 4 }
                ? Result.Ok(response.Payload[3] != 0)
                : Result.Fail<bool>("Invalid parameter reply");
    }
}
