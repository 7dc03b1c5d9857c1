namespace Configurator.Shared.Functional
{
    /// <summary>
    /// Runs an operation with a time limit. Running out of time gives an empty or failed result;
    /// cancelling the caller's token still throws.
    /// </summary>
    public static class ResultTimeoutExtension
    {
        /// <summary>
        /// An empty Maybe carries no message, so timeoutMessage is not used here.
        /// </summary>
        public static Task<Maybe<T>> ExecuteWithTimeout<T>(Func<CancellationToken, Task<Maybe<T>>> func, int timeout,
            string timeoutMessage = null, CancellationToken cancellationToken = default) =>
            Execute(func, timeout, () => default, cancellationToken);

        public static Task<Result<T>> ExecuteWithTimeout<T>(Func<CancellationToken, Task<Result<T>>> func, int timeout,
            string timeoutMessage = null, CancellationToken cancellationToken = default) =>
            Execute(func, timeout, () => Result.Fail<T>(timeoutMessage ?? "Timeout"), cancellationToken);

        public static Task<Result> ExecuteWithTimeout(Func<CancellationToken, Task<Result>> func, int timeout,
            string timeoutMessage = null, CancellationToken cancellationToken = default) =>
            Execute(func, timeout, () => Result.Fail(timeoutMessage ?? "Timeout"), cancellationToken);

        private static async Task<TResult> Execute<TResult>(Func<CancellationToken, Task<TResult>> func, int timeout,
            Func<TResult> onTimeout, CancellationToken cancellationToken)
        {
            using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            timeoutSource.CancelAfter(timeout);
            try
            {
                return await func(timeoutSource.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                return onTimeout();
            }
        }
    }
}
