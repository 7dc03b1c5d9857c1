/*
 * Dependency object carrying a bindable rule-name string, empty by default, so XAML can bind the
 * semicolon-separated names that the selector rule reads.
 */
using System.Windows;

namespace FMB.Core.ValidationRules
{
    public class ValidationRuleName : DependencyObject
    {
        public string Name
        {
            get => (string)GetValue(NameProperty);
            set => SetValue(NameProperty, value);
        }

        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name",
                typeof(string),
                typeof(ValidationRuleName),
                new UIPropertyMetadata(string.Empty));
    }
}
