/*
 * A bool dynamic property with no validation rules of its own.
 */
using FMB.Core.Converters.ConfigurationConverters;

namespace FMB.Core.Factory.DynamicProperties;

public class BooleanDynamicProperty : DynamicPropertyBase<bool>
{
    public BooleanDynamicProperty()
    {
        
    }
}
