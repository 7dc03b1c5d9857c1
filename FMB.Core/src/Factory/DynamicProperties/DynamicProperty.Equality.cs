namespace FMB.Core.Factory.DynamicProperties;

public abstract partial class DynamicPropertyBase<T>
{
    /// <summary>
    /// Two settings are equal when they are the same parameter holding the same value.
    /// </summary>
    public bool Equals(DynamicPropertyBase<T> other) =>
        other is not null && Id == other.Id && EqualityComparer<T>.Default.Equals(Value, other.Value);
}
