/*
 * Handler records for Messenger's typed actions. The non-generic base lets handlers for any
 * argument type share one list and be removed by subscriber type.
 */
using System;

namespace FMB.Core.EventMessenger
{
    public abstract class RegisteredAction
    {
        protected RegisteredAction(Type subscriberType)
        {
            this.SubscriberType = subscriberType;
        }

        public Type SubscriberType { get; }
        public abstract void Execute(object args);
    }

    public sealed class RegisteredAction<T> : RegisteredAction
    {
        private readonly Action<T> _action;

        public RegisteredAction(Type subscriberType, Action<T> action) : base(subscriberType)
        {
            this._action = action;
        }

        public override void Execute(object args)
        {
            // The object argument is cast back to T.
            this._action((T)args);
        }
    }
}
