// Stand-in for the DryIoc package (not served by the registry): only the members this program calls.
namespace DryIoc
{
    /// <summary>
    /// Registers services and builds them by constructor injection. Registering a service type
    /// again replaces its earlier registration.
    /// </summary>
    public interface IContainer
    {
        /// <summary>
        /// The given object is returned for every resolve of TService.
        /// </summary>
        void RegisterInstance<TService>(TService instance);

        void Register<TService>(IReuse reuse = null);

        void Register<TService, TImplementation>(IReuse reuse = null) where TImplementation : TService;

        void Register(Type serviceAndImplementationType, IReuse reuse = null);

        TService Resolve<TService>();

        /// <summary>
        /// True only for explicit registrations, not for types the dynamic rule could build.
        /// </summary>
        bool IsRegistered(Type serviceType);
    }
}
