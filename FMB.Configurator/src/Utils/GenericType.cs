/*
 * XAML markup extension that builds a closed generic type: for example, BaseType List<> with
 * InnerType string yields List<string>. MakeGenericType throws if BaseType is not a one-parameter
 * generic definition.
 */
using System;
using System.Windows.Markup;

namespace FMB.Configurator.Utils
{
    public class GenericType : MarkupExtension
    {
        public GenericType()
        {
        }

        public GenericType(Type baseType, Type innerType)
        {
            BaseType = baseType;
            InnerType = innerType;
        }

        public Type BaseType { get; set; }

        public Type InnerType { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return BaseType.MakeGenericType(InnerType);
        }
    }
}
