/*
 * XAML markup extension that closes an open generic type over one type argument, so a BaseType of
 * List`1 with an InnerType of String yields List<String>. Both properties must be set before the
 * value is requested.
 */
using System;
using System.Windows.Markup;

namespace FMB.Core.Utils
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
            return BaseType.MakeGenericType(new[] { InnerType });
        }
    }
}
