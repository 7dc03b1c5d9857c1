// Stand-in for the ManyConsole package (not served by the registry): only the members this program calls.
using Mono.Options;

namespace ManyConsole
{
    /// <summary>
    /// One named command with its options. Derived classes set the name and options in their
    /// constructor; parsing is done by Mono.Options, so "--config=x", "-config x" and "/config:x"
    /// are all accepted.
    /// </summary>
    public abstract class ConsoleCommand
    {
        private readonly OptionSet _options = new();
        private readonly Dictionary<string, bool> _requiredOptionsGiven = new();

        public string Command { get; private set; }

        /// <summary>
        /// Other names the command answers to; empty unless a derived class adds some.
        /// </summary>
        public List<string> Aliases { get; } = new();

        /// <summary>
        /// The description is for help text, which this stand-in does not print.
        /// </summary>
        protected void IsCommand(string command, string oneLineDescription)
        {
            Command = command;
        }

        /// <summary>
        /// Adds an option that must appear on the command line; the prototype is Mono.Options
        /// syntax, e.g. "config=" for an option with a value.
        /// </summary>
        protected void HasRequiredOption<T>(string prototype, string description, Action<T> action)
        {
            var name = prototype.Split('|')[0].TrimEnd('=', ':');
            _requiredOptionsGiven[name] = false;
            _options.Add<T>(prototype, description, value =>
            {
                _requiredOptionsGiven[name] = true;
                action(value);
            });
        }

        public abstract int Run(string[] remainingArguments);

        public OptionSet GetActualOptions() => _options;

        /// <summary>
        /// Throws ConsoleHelpAsException naming the first required option that was not parsed.
        /// </summary>
        public void CheckRequiredArguments()
        {
            foreach (var (name, given) in _requiredOptionsGiven)
            {
                if (!given)
                {
                    throw new ConsoleHelpAsException($"Missing option: {name}");
                }
            }
        }
    }
}
