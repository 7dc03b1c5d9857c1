// Stand-in for the Extended.Wpf.Toolkit package (not served by the registry): only the members this program calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Edits a nullable int: a text box bound to Value and two buttons that add or subtract one
    /// (from 0 when Value is null). Value binds two-way by default. Template parts: PART_Up and
    /// PART_Down (ButtonBase).
    /// </summary>
    [TemplatePart(Name = "PART_Up", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_Down", Type = typeof(ButtonBase))]
    public class IntegerUpDown : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private ButtonBase _up;
        private ButtonBase _down;

        static IntegerUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IntegerUpDown), new FrameworkPropertyMetadata(typeof(IntegerUpDown)));
        }

        public int? Value
        {
            get => (int?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (_up != null)
            {
                _up.Click -= OnUp;
            }

            if (_down != null)
            {
                _down.Click -= OnDown;
            }

            _up = GetTemplateChild("PART_Up") as ButtonBase;
            _down = GetTemplateChild("PART_Down") as ButtonBase;

            if (_up != null)
            {
                _up.Click += OnUp;
            }

            if (_down != null)
            {
                _down.Click += OnDown;
            }
        }

        private void OnUp(object sender, RoutedEventArgs e) => Value = (Value ?? 0) + 1;

        private void OnDown(object sender, RoutedEventArgs e) => Value = (Value ?? 0) - 1;
    }
}
