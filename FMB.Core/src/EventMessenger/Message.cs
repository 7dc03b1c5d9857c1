/*
 * WPF dependency objects that relay a bindable value. Setting MessageObject, from code or through
 * a binding, runs OnMessageObjectChanged, which hands the change to the subclass's
 * MessageObjectChanged. The binding is two-way by default and updates on every property change.
 * MessageBindingCallback holds one relayed value in its own Callback property, which is also
 * two-way by default.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;

namespace FMB.Core.EventMessenger;

public abstract class Message : DependencyObject
{
    public static readonly DependencyProperty MessageObjectProperty =
        DependencyProperty.Register("MessageObject", typeof(object), typeof(BindingMessage),
            new FrameworkPropertyMetadata
            {
                DefaultValue = null,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                BindsTwoWayByDefault = true,
                PropertyChangedCallback = OnMessageObjectChanged
            });

    public object MessageObject
    {
        get => GetValue(MessageObjectProperty);
        set => SetValue(MessageObjectProperty, value);
    }

    private static void OnMessageObjectChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        // The type test keeps the abstract hook from being reached on any object that is not a
        // Message.
        if (d is Message bus) bus.MessageObjectChanged(e);
    }

    /// <summary>
    /// Runs after the new value is stored; e.NewValue and e.OldValue carry both sides of the
    /// change.
    /// </summary>
    protected abstract void MessageObjectChanged(DependencyPropertyChangedEventArgs e);
}

public sealed class MessageBindingCallback : DependencyObject
{
    public static readonly DependencyProperty CallbackProperty =
        DependencyProperty.Register("Callback", typeof(object), typeof(MessageBindingCallback),
            new FrameworkPropertyMetadata
            {
                DefaultValue = null,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                BindsTwoWayByDefault = true
            });

    public object Callback
    {
        get => GetValue(CallbackProperty);
        set => SetValue(CallbackProperty, value);
    }
}
