/*
 * Process-wide message hub tied to one WPF Dispatcher; Initialize must run once before Instance is
 * used. Each public method does its work on the dispatcher thread: directly when already there,
 * and otherwise queued with BeginInvoke without waiting. Typed actions are stored per argument
 * type and invoked by Send. Property relays bind a source property, registered under an integer
 * key, to target properties subscribed with that key; targets that subscribe before their key
 * exists are parked until Register supplies it. All state changes happen on the dispatcher thread,
 * so the collections use no locks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace FMB.Core.EventMessenger
{
    public sealed class Messenger {
        private static Messenger _messenger;

        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// Relay messages by lookup key. A key is present only from its Register until one of the
        /// unregister calls removes it.
        /// </summary>
        private readonly Dictionary<int, BindingMessage> _messages = new Dictionary<int, BindingMessage>();

        /// <summary>
        /// Typed handlers, keyed by the exact compile-time argument type given to Send.
        /// </summary>
        private readonly Dictionary<Type, List<RegisteredAction>> _registeredActions = new Dictionary<Type, List<RegisteredAction>>();

        /// <summary>
        /// Target subscriptions waiting for their key to be registered.
        /// </summary>
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        private Messenger(Dispatcher dispatcher)
        {
            ArgumentNullException.ThrowIfNull(dispatcher);
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Throws until Initialize has succeeded.
        /// </summary>
        public static Messenger Instance => _messenger ?? throw new InvalidOperationException("The messenger has not been initialized yet.");

        /// <summary>
        /// Initializes the <see cref="Messenger"/> instance for the specified <see cref="Dispatcher"/>.
        /// Calling this multiple times is not supported and will throw an exception.
        /// </summary>
        /// <param name="dispatcher">The target <see cref="Dispatcher"/> used to synchronize all operations.</param>
        /// <exception cref="InvalidOperationException">Thrown when the target <see cref="Messenger"/> has already been initialized.</exception>
        public static void Initialize(Dispatcher dispatcher)
        {
            // A null dispatcher throws ArgumentNullException here, before the singleton is
            // touched. The exchange lets exactly one call win, even when several run at the same
            // time.
            var messenger = new Messenger(dispatcher);

            if (Interlocked.CompareExchange(ref _messenger, messenger, null) != null)
            {
                throw new InvalidOperationException("The messenger has already been initialized");
            }
        }

        public void UnSubscribe<T>([DisallowNull] Type subscriberType)
        {
            if (_dispatcher.CheckAccess())
            {
                DoUnSubscribe<T>(subscriberType);
            }
            else
            {
                // A queued call returns before its work runs, as in every public method here. A
                // caller off the dispatcher thread cannot assume the change has taken effect on
                // return.
                _ = _dispatcher.BeginInvoke(() => UnSubscribe<T>(subscriberType));
            }
        }

        private void DoUnSubscribe<T>(Type subscriberType)
        {
            _ = this._registeredActions.TryGetValue(typeof(T), out var actions);
            if (actions is null)
            {
                return;
            }

            // Matches by Type, so handlers of T from every instance of that subscriber type are
            // removed.
            actions.RemoveAll(x => x.SubscriberType == subscriberType);
        }

        public void Send<T>(T args)
        {
            if (_dispatcher.CheckAccess())
            {
                DoSend(args);
            }
            else
            {
                _ = _dispatcher.BeginInvoke(() => DoSend(args));
            }
        }

        private void DoSend<T>(T args)
        {
            // The lookup uses typeof(T) exactly, so args sent as a derived type do not reach
            // handlers subscribed for the base type. Handlers run in the order they subscribed.
            if (!this._registeredActions.TryGetValue(typeof(T), out var actions))
            {
                return;
            }

            // A snapshot is iterated so handlers can subscribe or unsubscribe during dispatch
            // without breaking the loop.
            foreach (var action in actions.ToArray())
            {
                action.Execute(args);
            }
        }

        public void Register<T, TValue>(T target, Expression<Func<T, TValue>> expression, int lookupKey, IValueConverter valueConverter = null)
        {
            if (_dispatcher.CheckAccess())
            {
                DoRegister(target, expression, lookupKey, valueConverter);
            }
            else
            {
                _ = _dispatcher.BeginInvoke(() => DoRegister(target, expression, lookupKey, valueConverter));
            }
        }

        private void DoRegister<T, TValue>(T target, Expression<Func<T, TValue>> propertyExpression, int lookupKey, IValueConverter converter)
        {
            var message = new BindingMessage();

            // Only a lambda whose body is a plain property access, such as x => x.Name, passes
            // these casts. Any other body throws InvalidCastException.
            var binding = new Binding(((PropertyInfo)((MemberExpression)propertyExpression.Body).Member).Name)
            {
                // In OneWay mode, changes on the source property flow into the message's
                // MessageObjectProperty.
                Mode = BindingMode.OneWay,
                Source = target,
                Converter = converter,
                NotifyOnSourceUpdated = true,
                NotifyOnTargetUpdated = true,
                NotifyOnValidationError = true,
            };

            _ = BindingOperations.SetBinding(message, Message.MessageObjectProperty, binding);

            // The indexer replaces any earlier message stored under the same key.
            _messages[lookupKey] = message;

            // Parked subscriptions whose key now exists are bound and flagged, then removed after
            // the loop. Removing them while the list is being enumerated would throw.
            foreach (var subscription in this._subscriptions)
            {
                if (this.Register(subscription))
                {
                    subscription.Subscribed = true;
                }
            }
            this._subscriptions.RemoveAll(x => x.Subscribed);
        }

        private bool Register(Subscription subscription)
        {
            // Returning false leaves the subscription parked for a later Register.
            if (!this._messages.TryGetValue(subscription.LookupKey, out var message))
            {
                return false;
            }

            return SetBinding(message, subscription.Target, subscription.PropertyInfo, subscription.ValueConverter, subscription.ValueConverterParameter);
        }

        /// <summary>
        /// Binds a new callback object to the target property in OneWayToSource mode, so values set
        /// on the callback flow into the target. The callback is then attached to the message.
        /// </summary>
        private static bool SetBinding(BindingMessage message, object targetProperty, PropertyInfo propertyInfo, IValueConverter valueConverter = null, object valueConverterParameter = null)
        {
            var binding = new Binding(propertyInfo.Name)
            {
                Mode = BindingMode.OneWayToSource,
                Source = targetProperty,
                Converter = valueConverter,
                ConverterParameter = valueConverterParameter,
                NotifyOnSourceUpdated = true,
                NotifyOnTargetUpdated = true,
                NotifyOnValidationError = true
            };

            var messageCallback = new MessageBindingCallback();
            _ = BindingOperations.SetBinding(messageCallback, MessageBindingCallback.CallbackProperty, binding);

            // Once a message has a callback, DoUnRegisterUnbound keeps it.
            message.Callbacks.Add(messageCallback);

            // Perform instant update
            BindingOperations.GetBindingExpression(messageCallback, MessageBindingCallback.CallbackProperty)?.UpdateTarget();

            // Copies the message's current object into the callback right after it is attached.
            messageCallback.Callback = message.MessageObject;

            // Always true, so Register reports success whenever the key exists.
            return true;
        }

        public void UnRegisterAll()
        {
            if (_dispatcher.CheckAccess())
            {
                DoUnRegisterAll();
                return;
            }

            _ = _dispatcher.BeginInvoke(DoUnRegisterAll);
        }

        private void DoUnRegisterAll()
        {
            // The values are copied first because Clear empties the live Values collection.
            var messages = this._messages.Values.ToArray();

            this._messages.Clear();

            foreach (var message in messages)
            {
                foreach (var callback in message.Callbacks)
                {
                    // Clearing each callback's bindings cuts its link to the subscriber property.
                    BindingOperations.ClearAllBindings(callback);
                }

                message.Callbacks.Clear();
            }

            // Parked subscriptions are dropped as well. Typed actions added through Subscribe with
            // an Action are untouched.
            this._subscriptions.Clear();
        }

        public void Subscribe<T, Tk>(T targetProperty, Expression<Func<T, Tk>> propertyName, int lookupKey, IValueConverter valueConverter = null, object valueConverterParameter = null)
        {
            if (_dispatcher.CheckAccess())
            {
                DoSubscribe(targetProperty, propertyName, lookupKey, valueConverter, valueConverterParameter);
            }
            else
            {
                _ = _dispatcher.BeginInvoke(() => DoSubscribe(targetProperty, propertyName, lookupKey, valueConverter, valueConverterParameter));
            }
        }

        public void Subscribe<T>([DisallowNull] Type subscriberType, Action<T> action)
        {
            if (_dispatcher.CheckAccess())
            {
                DoSubscribe(subscriberType, action);
            }
            else
            {
                _ = _dispatcher.BeginInvoke(() => DoSubscribe(subscriberType, action));
            }
        }

        private void DoSubscribe<T>(Type subscriberType, Action<T> action)
        {
            if (!this._registeredActions.TryGetValue(typeof(T), out var actions))
            {
                // The list is created for the first handler of T. Adding the same handler twice
                // makes it run twice per Send.
                this._registeredActions[typeof(T)] = actions = new(capacity: 1);
            }

            actions.Add(new RegisteredAction<T>(subscriberType, action));
        }

        private void DoSubscribe<T, Tk>(T targetProperty, Expression<Func<T, Tk>> propertyName, int lookupKey, IValueConverter valueConverter, object valueConverterParameter)
        {
            var propertyInfo = (PropertyInfo)((MemberExpression)propertyName.Body).Member;

            // If the key is registered, the target is bound at once; otherwise it waits in
            // _subscriptions for DoRegister.
            if (this._messages.TryGetValue(lookupKey, out var message) && message is not null)
            {
                SetBinding(message, targetProperty, propertyInfo, valueConverter, valueConverterParameter);
                return;
            }

            this._subscriptions.Add(new Subscription(targetProperty, propertyInfo, lookupKey, valueConverter, valueConverterParameter));
        }

        public void UnRegisterUnbound()
        {
            if (_dispatcher.CheckAccess())
            {
                DoUnRegisterUnbound();
                return;
            }

            _ = _dispatcher.BeginInvoke(DoUnRegisterUnbound);
        }

        private void DoUnRegisterUnbound()
        {
            // Keys are collected first because removing entries from a dictionary while
            // enumerating it throws.
            var removeKeys = new HashSet<int>();

            foreach (var (key, value) in this._messages)
            {
                var message = value;

                // A message without callbacks has its source binding cleared and its key dropped.
                // Parked subscriptions for that key remain and bind if the key is registered
                // again.
                if (message.Callbacks.Count == 0)
                {
                    _ = removeKeys.Add(key);
                    BindingOperations.ClearAllBindings(message);
                }
            }

            foreach (var removeKey in removeKeys)
            {
                _ = this._messages.Remove(removeKey);
            }
        }

        /// <summary>
        /// Holds everything needed to bind a target once its lookup key gets a message. DoRegister
        /// sets Subscribed on entries it has bound so they can be removed.
        /// </summary>
        private sealed class Subscription {
            /// <summary>
            /// Initializes a new instance of the <see cref="Subscription"/> class.
            /// </summary>
            /// <param name="target">الهدف.</param>
            /// <param name="propertyInfo">معلومات الخاصية.</param>
            /// <param name="lookupKey">مفتاح البحث.</param>
            /// <param name="valueConverter">محول القيمة.</param>
            /// <param name="valueConverterParameter">معامل محول القيمة.</param>
            public Subscription(object target, PropertyInfo propertyInfo, int lookupKey, IValueConverter valueConverter, object valueConverterParameter)
            {
                this.Target = target;
                this.PropertyInfo = propertyInfo;
                this.LookupKey = lookupKey;
                this.ValueConverter = valueConverter;
                this.ValueConverterParameter = valueConverterParameter;
            }

            /// <summary>
            /// يحدد أو يحدد الهدف.
            /// </summary>
            public object Target { get; }

            /// <summary>
            /// يحدد أو يعين معلومات الخاصية.
            /// </summary>
            public PropertyInfo PropertyInfo { get; }

            /// <summary>
            /// يحدد أو يحدد مفتاح البحث.
            /// </summary>
            public int LookupKey { get; }

            /// <summary>
            /// يحدد أو يحدد محول القيمة.
            /// </summary>
            /// <value>
            /// The value converter.
            /// </value>
            public IValueConverter ValueConverter { get; }

            /// <summary>
            /// يحدد أو يعين معامل محول القيمة.
            /// </summary>
            /// <value>
            /// معامل تحويل القيمة.
            /// </value>
            public object ValueConverterParameter { get; }

            /// <summary>
            /// يحدد أو يعين إذا كانت مشتركة.
            /// </summary>
            public bool Subscribed { get; set; }
        }
    }
}
