// Stand-in for the DryIoc package (not served by the registry): only the members this program calls.
namespace DryIoc
{
    /// <summary>
    /// Container settings. Immutable: every With* call returns a new instance.
    /// </summary>
    public sealed class Rules
    {
        internal static readonly Rules Default = new(null);

        private Rules(Func<Type, object, bool> concreteTypeCondition)
        {
            ConcreteTypeCondition = concreteTypeCondition;
        }

        /// <summary>
        /// Null when unregistered types are not resolved.
        /// </summary>
        internal Func<Type, object, bool> ConcreteTypeCondition { get; }

        /// <summary>
        /// Lets an unregistered concrete class resolve as transient by constructor injection when
        /// the condition accepts it. The condition gets the service type and the service key
        /// (always null here: keyed registrations are not supported).
        /// </summary>
        public Rules WithConcreteTypeDynamicRegistrations(Func<Type, object, bool> condition) => new(condition);
    }
}
