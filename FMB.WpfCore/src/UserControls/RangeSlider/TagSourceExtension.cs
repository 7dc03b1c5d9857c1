/*
 * Declares an attached string property, TagSource, that any DependencyObject can carry, with null
 * as its default.
 */
using System.Windows;

namespace FMB.WpfCore.UserControls.RangeSlider
{
    public class TagSourceExtension
    {
        /// <summary>
        /// Registered as attached, so XAML can set it on other elements through the static Get and
        /// Set pair below.
        /// </summary>
        public static readonly DependencyProperty TagSourceProperty = DependencyProperty.RegisterAttached(
            "TagSource",
            typeof(string),
            typeof(TagSourceExtension),
            new PropertyMetadata(default(string))
        );

        public static string GetTagSource(DependencyObject target)
        {
            return (string)target.GetValue(TagSourceProperty);
        }

        public static void SetTagSource(DependencyObject target, string value)
        {
            target.SetValue(TagSourceProperty, value);
        }
    }
}
