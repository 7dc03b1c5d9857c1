/*
 * Accepts a reply only when it carries the login-list response id and a declared payload length
 * that is non-zero and a multiple of eight, so 16 passes while 0 and 12 fail.
 */
using AdvancedCommand = FMB.Core.Helpers.Enums.AdvancedCommand;
using FMB.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Core.Communication.ResponseValidators
{
    public class LogInListResponseValidator : ILogInListResponseValidator
    {
        public bool IsValid(IAdvancedResponse response)
        {
            return response.ResponseId == AdvancedCommand.ResponseId.LoginListIds && response.PayloadLength != 0 && response.PayloadLength % 8 == 0;
        }
    }
}
