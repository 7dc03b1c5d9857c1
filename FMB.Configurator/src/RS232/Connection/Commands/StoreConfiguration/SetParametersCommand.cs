/*
 * Splits a parameter list into set-parameter commands of at most ten entries each. Create numbers
 * the input, groups it by index divided by ten, and builds one command per group through
 * CreateInternal. CreateInternal rejects any command whose full text is longer than 1024
 * characters. Each command's text joins its id:value entries with semicolons after the base text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FMB.Configurator.RS232.Connection.Commands.StoreConfiguration
{
    public class SetParametersCommand : CommanBase
    {
        private readonly List<SetParameter> _setParameters;

        private SetParametersCommand() : base(":cfg_setparam")
        {
            _setParameters = new List<SetParameter>();
        }

        private static SetParametersCommand CreateInternal(IEnumerable<SetParameter> parameters)
        {
            var command = new SetParametersCommand();

            foreach (var parameter in parameters)
            {
                command.SetParameter(parameter.Id, parameter.Value);
            }

            // The check counts the whole text, including ":cfg_setparam:" and the trailing
            // carriage return. That leaves the joined entries at most 1009 characters.
            if (command.Command.Length > 1024)
            {
                throw new ArgumentException("SetParametersCommand length must be less than 1024 characters", "parameters");
            }

            return command;
        }

        /// <summary>
        /// The sequence is lazy: commands are built, and the length check throws, only while the
        /// caller enumerates it. Example: 23 parameters give groups of 10, 10 and 3; an empty input
        /// gives no commands.
        /// </summary>
        public static IEnumerable<SetParametersCommand> Create(IEnumerable<SetParameter> parameters)
        {
            return parameters
                .Select((x, i) => new {Index = i, Value = x})
                .GroupBy(x => x.Index/10, y => y.Value)
                .Select(CreateInternal);
        }

        public override string Command
        {
            get
            {
                var parameters = GetParameters();
                return string.Format("{0}:{1}{2}", CommandText, parameters, "\r");
            }
        }

        public int ParameterCount
        {
            get { return _setParameters.Count; }
        }

        private string GetParameters()
        {
            var stringParameters = _setParameters.Select(setParameter => setParameter.CommandText).ToArray();
            return string.Join(";", stringParameters);
        }

        private void SetParameter(int id, object value)
        {
            var setParameter = new SetParameter(id, value);
            _setParameters.Add(setParameter);
        }
    }
}
