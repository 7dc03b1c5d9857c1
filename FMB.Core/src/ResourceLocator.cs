/*
 * Static service locator: Init stores a DryIoc container, and GetInstance resolves types from it.
 */
using DryIoc;

namespace FMB.Core
{
    public static class ResourceLocator
    {
        private static IContainer _container;

        public static void Init(IContainer unityContainer)
        {
            _container = unityContainer;
        }

        /// <summary>
        /// Init must run first, since until then _container is null and this call throws.
        /// </summary>
        public static T GetInstance<T>() => _container.Resolve<T>();
    }
}
