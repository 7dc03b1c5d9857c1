/*
 * An abstract DynamicPropertyBase<T> layer that adds no members or behaviour.
 */
using FMB.Core.Converters.ConfigurationConverters;

namespace FMB.Core.Factory.DynamicProperties;

public abstract class GenericDynamicPropertyBase<T> : DynamicPropertyBase<T>
{
    protected GenericDynamicPropertyBase()
    {
    }
}
