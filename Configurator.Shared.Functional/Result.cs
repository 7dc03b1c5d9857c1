namespace Configurator.Shared.Functional
{
    /// <summary>
    /// The outcome of an operation that either succeeded or failed with an error message.
    /// </summary>
    public readonly struct Result
    {
        private Result(bool isSuccess, string error)
        {
            IsSuccess = isSuccess;
            Error = error;
        }

        public bool IsSuccess { get; }

        public bool IsFailure => !IsSuccess;

        /// <summary>
        /// The failure message; null on a successful result.
        /// </summary>
        public string Error { get; }

        public static Result Ok() => new Result(true, null);

        public static Result Fail(string error) => new Result(false, error);

        public static Result<T> Ok<T>(T value) => new Result<T>(true, value, null);

        public static Result<T> Fail<T>(string error) => new Result<T>(false, default, error);
    }

    /// <summary>
    /// The outcome of an operation that either produced a value or failed with an error message.
    /// </summary>
    public readonly struct Result<T>
    {
        private readonly T _value;

        internal Result(bool isSuccess, T value, string error)
        {
            IsSuccess = isSuccess;
            _value = value;
            Error = error;
        }

        public bool IsSuccess { get; }

        public bool IsFailure => !IsSuccess;

        public string Error { get; }

        /// <summary>
        /// Throws on a failed result, which has no value.
        /// </summary>
        public T Value => IsSuccess ? _value : throw new InvalidOperationException($"A failed result has no value: {Error}");

        public static implicit operator Result(Result<T> result) =>
            result.IsSuccess ? Result.Ok() : Result.Fail(result.Error);
    }
}
