/*
 * A Message that copies each new MessageObject value, in list order, into the Callback property of
 * every registered MessageBindingCallback.
 */
using System.Collections.Generic;

namespace FMB.Core.EventMessenger;

public sealed class BindingMessage : Message
{
    public BindingMessage()
    {
        Callbacks = new List<MessageBindingCallback>();
    }

    public List<MessageBindingCallback> Callbacks { get; }

    protected override void MessageObjectChanged(System.Windows.DependencyPropertyChangedEventArgs e)
    {
        foreach (var callback in Callbacks) callback.Callback = e.NewValue;
    }
}
