/*
 * Matches command-line arguments to a set of ManyConsole commands and runs the chosen one. With
 * one command, every argument is parsed as its options. With several, the first argument selects a
 * command by name or alias, ignoring case, and the rest are its options. Then required options are
 * checked and Run is called. Unknown names and bad options in the multi-command case become
 * ConsoleHelpAsException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ManyConsole;
using Mono.Options;

namespace FMB.Configurator.Startup.Commands
{
    public static class CommandDispatcher
    {
        public static void DispatchCommand(IEnumerable<ConsoleCommand> commands, string[] arguments)
        {
            var consoleCommands = commands as ConsoleCommand[] ?? commands.ToArray();
            // An empty command set does nothing and reports nothing.
            if (!consoleCommands.Any())
            {
                return;
            }

            ConsoleCommand command;

            // With a single command no name is matched: all arguments are parsed as its
            // options.
            if (consoleCommands.Count() == 1)
            {
                command = consoleCommands.First();
                // An OptionException from this parse is not converted here and reaches the caller
                // as is. Arguments the options do not recognise are returned by Parse and dropped.
                command.GetActualOptions().Parse(arguments);
            }
            else
            {
                // With several commands and no arguments, nothing runs.
                if (!arguments.Any())
                {
                    return;
                }

                command = GetMatchingCommand(consoleCommands, arguments.First());

                if (command == null)
                {
                    throw new ConsoleHelpAsException("Command name not recognized.");
                }

                // Options are parsed before the required-option check below, so a missing required
                // option fails there; an option without its value is refused like it.
                try
                {
                    command.GetActualOptions().Parse(arguments.Skip(1));
                }
                catch (OptionException exception)
                {
                    throw new ConsoleHelpAsException(exception.Message);
                }
            }

            command.CheckRequiredArguments();
            // Run gets an empty array. Commands act only on the values their option callbacks
            // stored during parsing.
            command.Run(new string[] { });
        }

        private static ConsoleCommand GetMatchingCommand(IEnumerable<ConsoleCommand> command, string name) =>
            command.FirstOrDefault(c => CommandMatchesArgument(c, name));

        /// <summary>
        /// Matches when arg equals the command name or any alias, ignoring case. For example,
        /// "LOAD" matches a command registered as "load". A null or empty arg never matches.
        /// </summary>
        private static bool CommandMatchesArgument(ConsoleCommand command, string arg)
        {
            if (string.IsNullOrEmpty(arg))
            {
                return false;
            }

            if (arg.Equals(command.Command, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (command.Aliases == null || command.Aliases.Count <= 0)
            {
                return false;
            }

            foreach (var alias in command.Aliases)
            {
                if (arg.Equals(alias, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
