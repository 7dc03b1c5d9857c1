// Stand-in for the DryIoc package (not served by the registry): only the members this program calls.
namespace DryIoc
{
    /// <summary>
    /// How long a resolved object lives. A registration without one is transient.
    /// </summary>
    public interface IReuse
    {
    }

    public static class Reuse
    {
        /// <summary>
        /// One object per container, built on first resolve and shared afterwards.
        /// </summary>
        public static readonly IReuse Singleton = new SingletonReuse();

        private sealed class SingletonReuse : IReuse
        {
        }
    }
}
