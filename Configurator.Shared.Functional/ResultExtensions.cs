/*
 * Converts Maybe values into Results and links Result steps, both directly and over Tasks. The
 * Task overloads await the earlier step with ConfigureAwait(false), so the rest does not resume on
 * a captured context. They then either call the synchronous overload of the same shape or run the
 * next step themselves. Wherever the result type changes, only the error text is carried across.
 */
namespace Configurator.Shared.Functional
{
    /// <summary>
    /// Chaining helpers: each step runs only while the chain is successful and a failure is
    /// carried on unchanged.
    /// </summary>
    public static class ResultExtensions
    {
        /// <summary>
        /// A Maybe made from null has no value, so it becomes a failed Result&lt;T&gt; carrying the
        /// given error; any other value is wrapped with Result.Ok.
        /// </summary>
        public static Result<T> ToResult<T>(this Maybe<T> maybe, string error) =>
            maybe.HasValue ? Result.Ok(maybe.Value) : Result.Fail<T>(error);

        public static async Task<Result<T>> ToResult<T>(this Task<Maybe<T>> maybeTask, string error) =>
            (await maybeTask.ConfigureAwait(false)).ToResult(error);

        public static async Task<Result<T>> ToResult<T>(this Task<Result<Maybe<T>>> resultTask, string error)
        {
            var result = await resultTask.ConfigureAwait(false);
            // An outer failure keeps its own error; only a success whose Maybe is empty fails with
            // the given error, so the two causes stay apart.
            return result.IsFailure ? Result.Fail<T>(result.Error) : result.Value.ToResult(error);
        }

        /// <summary>
        /// Wraps any value; a null value gives a failed result.
        /// </summary>
        public static Result<T> ToResult<T>(this T value) =>
            value == null ? Result.Fail<T>($"{typeof(T).Name} is missing") : Result.Ok(value);

        /// <summary>
        /// The non-generic result has no value to pass, so func takes no argument and a failure
        /// copies only Error.
        /// </summary>
        public static Result<TK> OnSuccess<TK>(this Result result, Func<Result<TK>> func) =>
            result.IsFailure ? Result.Fail<TK>(result.Error) : func();

        /// <summary>
        /// Runs a side effect on success and returns the same result, so the chain continues with
        /// the unchanged value.
        /// </summary>
        public static Result<T> OnSuccess<T>(this Result<T> result, Action<T> action)
        {
            if (result.IsSuccess)
            {
                action(result.Value);
            }

            return result;
        }

        /// <summary>
        /// func returns a plain value that is always wrapped with Result.Ok, so this overload
        /// cannot turn a success into a failure.
        /// </summary>
        public static Result<TK> OnSuccess<T, TK>(this Result<T> result, Func<T, TK> func) =>
            result.IsFailure ? Result.Fail<TK>(result.Error) : Result.Ok(func(result.Value));

        /// <summary>
        /// func's own Result is returned as it is, so a failure inside func stops the chain.
        /// </summary>
        public static Result<TK> OnSuccess<T, TK>(this Result<T> result, Func<T, Result<TK>> func) =>
            result.IsFailure ? Result.Fail<TK>(result.Error) : func(result.Value);

        /// <summary>
        /// Closes a typed chain with a non-generic Result, dropping the value.
        /// </summary>
        public static Result OnSuccess<T>(this Result<T> result, Func<T, Result> func) =>
            result.IsFailure ? Result.Fail(result.Error) : func(result.Value);

        public static async Task<Result> OnSuccess(this Task<Result> resultTask, Func<Task<Result>> func)
        {
            var result = await resultTask.ConfigureAwait(false);
            // A failed result is returned itself; func is called and awaited only after a success.
            return result.IsFailure ? result : await func().ConfigureAwait(false);
        }

        public static async Task<Result<TK>> OnSuccess<TK>(this Task<Result> resultTask, Func<Task<Result<TK>>> func)
        {
            var result = await resultTask.ConfigureAwait(false);
            return result.IsFailure ? Result.Fail<TK>(result.Error) : await func().ConfigureAwait(false);
        }

        /// <summary>
        /// This overload and the next two await the task, then reuse the synchronous overload of
        /// the same shape.
        /// </summary>
        public static async Task<Result<T>> OnSuccess<T>(this Task<Result<T>> resultTask, Action<T> action) =>
            (await resultTask.ConfigureAwait(false)).OnSuccess(action);

        public static async Task<Result<TK>> OnSuccess<T, TK>(this Task<Result<T>> resultTask, Func<T, TK> func) =>
            (await resultTask.ConfigureAwait(false)).OnSuccess(func);

        public static async Task<Result<TK>> OnSuccess<T, TK>(this Task<Result<T>> resultTask, Func<T, Result<TK>> func) =>
            (await resultTask.ConfigureAwait(false)).OnSuccess(func);

        public static async Task<Result<TK>> OnSuccess<T, TK>(this Task<Result<T>> resultTask, Func<T, Task<Result<TK>>> func)
        {
            var result = await resultTask.ConfigureAwait(false);
            // func's task is only created after a success, so a failure starts no further work.
            return result.IsFailure ? Result.Fail<TK>(result.Error) : await func(result.Value).ConfigureAwait(false);
        }

        public static async Task<Result> OnSuccess<T>(this Task<Result<T>> resultTask, Func<T, Task<Result>> func)
        {
            var result = await resultTask.ConfigureAwait(false);
            return result.IsFailure ? Result.Fail(result.Error) : await func(result.Value).ConfigureAwait(false);
        }
    }
}
