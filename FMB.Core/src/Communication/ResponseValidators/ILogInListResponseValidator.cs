/*
 * Decides whether an advanced response is acceptable as a login-id list reply.
 */
using FMB.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Core.Communication.ResponseValidators
{
    public interface ILogInListResponseValidator
    {
        bool IsValid(IAdvancedResponse response);
    }
}
