// Stand-in for the ManyConsole package (not served by the registry): only the members this program calls.
namespace ManyConsole
{
    /// <summary>
    /// A command line that cannot be run as given: unknown command or missing required option.
    /// </summary>
    public class ConsoleHelpAsException : Exception
    {
        public ConsoleHelpAsException(string message) : base(message)
        {
        }
    }
}
