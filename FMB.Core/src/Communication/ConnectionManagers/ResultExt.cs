/*
 * Turns a Maybe into an awaited Result: a missing value becomes a failure carrying the given
 * message, otherwise a success wrapping the value.
 */
using Configurator.Shared.Functional;
using System.Threading.Tasks;

namespace FMB.Core.Communication.ConnectionManagers;

public static class ResultExt
{
    public static async Task<Result<T>> ToTaskResult<T>(this Maybe<T> maybe, string errorMessage) where T : class
    {
        if (maybe.HasNoValue)
            return await Task.FromResult(Result.Fail<T>(errorMessage));

        return await Task.FromResult(Result.Ok<T>(maybe.Value!));
    }
}
