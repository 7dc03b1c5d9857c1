/*
 * Turns a login-list response into a collection of 64-bit ids. The injected validator first
 * decides whether the response is usable, then the payload is cut into 8-byte groups and the
 * injected parser converts each group.
 */
using System;
using System.Collections.Generic;
using Configurator.Shared.Functional;
using Configuration.Generator.Extensions;
using FMB.Core.Communication.ResponseParsers;
using FMB.Core.Communication.ResponseValidators;
using FMB.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Core.Communication.ResponseHandlers
{
    public class LogInListResponseHandler : ILogInListResponseHandler
    {
        private readonly ILogInListResponseParser _responseParser;
        private readonly ILogInListResponseValidator _validator;
        
        public LogInListResponseHandler(ILogInListResponseValidator validator, ILogInListResponseParser responseParser)
        {
            _validator = validator ?? throw new ArgumentNullException(nameof(validator), "Validator must be specified.");
            _responseParser = responseParser ?? throw new ArgumentNullException(nameof(responseParser), "Response parser must be specified");
        }

        public Result<ICollection<ulong>> HandleResponse(IAdvancedResponse response)
        {
            if (!_validator.IsValid(response))
                return Result.Fail<ICollection<ulong>>("Error. LoginListIds response not valid.");

            // Groups of 8 match the eight bytes EndianBitConverter.ToUInt64 reads per id in the
            // parser, so a 24-byte payload gives three ids.
            var separatedIds = response.Payload.Split(8);

            return Result.Ok(_responseParser.ParseIds(separatedIds));
        }
    }
}
