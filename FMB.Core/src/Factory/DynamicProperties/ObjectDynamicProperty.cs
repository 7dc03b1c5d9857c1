/*
 * An object-valued dynamic property with no validation rules.
 */
using FMB.Core.Converters.ConfigurationConverters;

namespace FMB.Core.Factory.DynamicProperties;

public class ObjectDynamicProperty : DynamicPropertyBase<object>
{
    public ObjectDynamicProperty()
    {
    }
}
