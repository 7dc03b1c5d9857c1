/*
 * Turns an advanced response into a Result holding login ids as unsigned 64-bit values.
 */
using System.Collections.Generic;
using Configurator.Shared.Functional;
using FMB.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Core.Communication.ResponseHandlers
{
    public interface ILogInListResponseHandler
    {
        Result<ICollection<ulong>> HandleResponse(IAdvancedResponse response);
    }
}
