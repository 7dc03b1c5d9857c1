namespace Configurator.Shared.Functional
{
    /// <summary>
    /// Runs an operation with a time limit. Running out of time gives an empty or failed result;
    /// cancelling the caller's token still throws.
    /// </summary>
    public static class ResultTimeoutExtension
    {
        public static async Task<Maybe<T>> ExecuteWithTimeout<T>(Func<CancellationToken, Task<Maybe<T>>> func, int timeout,
            string timeoutMessage = null, CancellationToken cancellationToken = default)
        {
            using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            timeoutSource.CancelAfter(timeout);
            try
            {
                return await func(timeoutSource.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                return default;
            }
        }

        public static async Task<Result<T>> ExecuteWithTimeout<T>(Func<CancellationToken, Task<Result<T>>> func, int timeout,
            string timeoutMessage = null, CancellationToken cancellationToken = default)
        {
            using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            timeoutSource.CancelAfter(timeout);
            try
            {
                return await func(timeoutSource.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                return Result.Fail<T>(timeoutMessage ?? "Timeout");
            }
        }

        public static async Task<Result> ExecuteWithTimeout(Func<CancellationToken, Task<Result>> func, int timeout,
            string timeoutMessage = null, CancellationToken cancellationToken = default)
        {
            using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            timeoutSource.CancelAfter(timeout);
            try
            {
                return await func(timeoutSource.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                return Result.Fail(timeoutMessage ?? "Timeout");
            }
        }
    }
}
