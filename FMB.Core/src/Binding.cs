/*
 * Two WPF classes hold arbitrary values in dependency properties, so a binding can write a value
 * into them and other markup can read it back. Deriving from Freezable lets instances sit in
 * resource dictionaries and take part in data binding. Each class registers its properties
 * statically with null defaults and returns a new instance of its own type from
 * CreateInstanceCore.
 */
using System.Windows;

namespace FMB.Core
{
    public class BindingProxy2Properties : Freezable
    {
        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; WPF bindings set Data1Property
        /// directly and skip this setter.
        /// </summary>
        public object Data1
        {
            get { return (object)GetValue(Data1Property); }
            set { SetValue(Data1Property, value); }
        }

        public object Data2
        {
            get { return (object)GetValue(Data2Property); }
            set { SetValue(Data2Property, value); }
        }

        /// <summary>
        /// The registered name must match the CLR property name so that XAML bindings resolve it.
        /// </summary>
        public static readonly DependencyProperty Data1Property =
            DependencyProperty.Register("Data1", typeof(object), typeof(BindingProxy2Properties), new PropertyMetadata(null));

        public static readonly DependencyProperty Data2Property =
            DependencyProperty.Register("Data2", typeof(object), typeof(BindingProxy2Properties), new PropertyMetadata(null));

        /// <summary>
        /// Freezable calls this when copying, so it must return this concrete type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy2Properties();
        }
    }

    public class BindingProxyWithCommand : Freezable
    {
        public object Data
        {
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Typed as object rather than ICommand, so any value is accepted.
        /// </summary>
        public object Command
        {
            get { return (object)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxyWithCommand), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(object), typeof(BindingProxyWithCommand), new PropertyMetadata(null));

        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(BindingProxyWithCommand), new PropertyMetadata(null));

        /// <summary>
        /// Returns the concrete type so that Freezable's copies stay BindingProxyWithCommand.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxyWithCommand();
        }
    }
}
