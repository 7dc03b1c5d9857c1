// Stand-in for the DryIoc package (not served by the registry): only the members this program calls.
using System.Reflection;

namespace DryIoc
{
    /// <summary>
    /// A small working container: explicit registrations (transient or singleton), instances,
    /// unregistered concrete classes through the rules, and itself for IContainer. Objects are
    /// built with their single public constructor.
    /// </summary>
    public sealed class Container : IContainer
    {
        private readonly Dictionary<Type, Registration> _registrations = new();
        private readonly Rules _rules;

        public Container(Func<Rules, Rules> configure)
        {
            _rules = configure(Rules.Default);
        }

        public void RegisterInstance<TService>(TService instance) =>
            Add(typeof(TService), new Registration(typeof(TService), Reuse.Singleton) { Instance = instance, Built = true });

        public void Register<TService>(IReuse reuse = null) => Register(typeof(TService), reuse);

        public void Register<TService, TImplementation>(IReuse reuse = null) where TImplementation : TService =>
            Add(typeof(TService), NewRegistration(typeof(TImplementation), reuse));

        public void Register(Type serviceAndImplementationType, IReuse reuse = null) =>
            Add(serviceAndImplementationType, NewRegistration(serviceAndImplementationType, reuse));

        public TService Resolve<TService>() => (TService)Resolve(typeof(TService), new List<Type>());

        public bool IsRegistered(Type serviceType)
        {
            lock (_registrations)
            {
                return _registrations.ContainsKey(serviceType);
            }
        }

        private void Add(Type serviceType, Registration registration)
        {
            lock (_registrations)
            {
                _registrations[serviceType] = registration;
            }
        }

        /// <summary>
        /// Checks the implementation at registration time, as the library does, so an abstract
        /// type or one with several public constructors fails here and not at first resolve.
        /// </summary>
        private static Registration NewRegistration(Type implementationType, IReuse reuse)
        {
            GetConstructor(implementationType);
            return new Registration(implementationType, reuse);
        }

        /// <summary>
        /// The path holds the types being built on this call chain, to report a dependency cycle
        /// instead of overflowing the stack.
        /// </summary>
        private object Resolve(Type serviceType, List<Type> path)
        {
            if (serviceType == typeof(IContainer))
            {
                return this;
            }

            Registration registration;
            lock (_registrations)
            {
                _registrations.TryGetValue(serviceType, out registration);
            }

            if (registration == null)
            {
                if (_rules.ConcreteTypeCondition == null || !serviceType.IsClass || serviceType.IsAbstract
                    || !_rules.ConcreteTypeCondition(serviceType, null))
                {
                    throw new InvalidOperationException($"Unable to resolve {serviceType}: it is not registered.");
                }

                return Create(serviceType, path);
            }

            if (registration.Reuse != Reuse.Singleton)
            {
                return Create(registration.ImplementationType, path);
            }

            // One lock per singleton: a second thread waits for the first one's object. Locks are
            // taken along the dependency chain, which cannot loop, so they cannot deadlock.
            lock (registration)
            {
                if (!registration.Built)
                {
                    registration.Instance = Create(registration.ImplementationType, path);
                    registration.Built = true;
                }

                return registration.Instance;
            }
        }

        private object Create(Type implementationType, List<Type> path)
        {
            if (path.Contains(implementationType))
            {
                throw new InvalidOperationException(
                    $"Recursive dependency: {string.Join(" -> ", path.Append(implementationType))}.");
            }

            var constructor = GetConstructor(implementationType);
            path.Add(implementationType);
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType, path)).ToArray();
            path.RemoveAt(path.Count - 1);

            return constructor.Invoke(arguments);
        }

        private static ConstructorInfo GetConstructor(Type implementationType)
        {
            if (implementationType.IsAbstract || implementationType.IsInterface)
            {
                throw new InvalidOperationException($"Unable to use abstract type {implementationType} as an implementation.");
            }

            var constructors = implementationType.GetConstructors();
            if (constructors.Length != 1)
            {
                throw new InvalidOperationException(
                    $"Unable to select single public constructor of {implementationType}: it has {constructors.Length}.");
            }

            return constructors[0];
        }

        private sealed class Registration
        {
            public Registration(Type implementationType, IReuse reuse)
            {
                ImplementationType = implementationType;
                Reuse = reuse;
            }

            public Type ImplementationType { get; }

            public IReuse Reuse { get; }

            public object Instance { get; set; }

            public bool Built { get; set; }
        }
    }
}
