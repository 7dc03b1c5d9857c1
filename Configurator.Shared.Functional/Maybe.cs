namespace Configurator.Shared.Functional
{
    /// <summary>
    /// A value that may be missing; null converts to an empty Maybe.
    /// </summary>
    public readonly struct Maybe<T>
    {
        private readonly T _value;

        private Maybe(T value)
        {
            _value = value;
            HasValue = value != null;
        }

        public bool HasValue { get; }

        public bool HasNoValue => !HasValue;

        public T Value => HasValue ? _value : throw new InvalidOperationException("Maybe has no value.");

        public static implicit operator Maybe<T>(T value) => new Maybe<T>(value);
    }
}
