/*
 * Splits a sequence of SetParameter texts into one or more ":cfg_setparam:" commands, each joining
 * "id:value" entries with semicolons and ending in a carriage return. Create is a lazy iterator,
 * so nothing is built until it is enumerated. Each chunk is yielded as soon as the next entry
 * would bring the text to 1024 characters. Null entries are skipped, and an empty input yields no
 * command.
 */
using SerialPortWrapper;
using System.Collections.Generic;
using System.Text;

namespace FMB.Core.Communication.Commands.StoreConfiguration;

public sealed class SetParametersCommand : ICommand
{
    private SetParametersCommand(byte[] bytes, int count)
    {
        Bytes = bytes;
        ParameterCount = count;
    }

    public int ParameterCount { get; }

    public byte[] Bytes { get; }

    public static IEnumerable<SetParametersCommand> Create(IEnumerable<SetParameter> parameters)
    {
        const string GroupSeparator = ";";

        const int MaxLength = 1024;

        var sb = new StringBuilder(MaxLength);

        sb.Append(":cfg_setparam:");

        int paramsCount = 0;

        foreach (var param in parameters)
        {
            if (param == null)
                continue;

            var text = param.CommandText;

            // Checked before appending, so the current chunk is flushed when this entry would
            // reach the limit; e.g. at length 1010, a 14-character entry gives 1024 and starts a
            // new command.
            if (sb.Length + text.Length >= MaxLength)
            {
                // Removes the semicolon left after the last appended entry before the terminator
                // is added.
                sb.Length -= GroupSeparator.Length;

                sb.Append('\r');

                yield return new SetParametersCommand(Encoding.ASCII.GetBytes(sb.ToString()), paramsCount);

                sb.Clear();

                sb.Append(":cfg_setparam:");

                // The count restarts so that ParameterCount reports only the entries in each
                // yielded chunk.
                paramsCount = 0;
            }

            sb.Append(text).Append(GroupSeparator);
            paramsCount++;
        }

        // Flushes whatever remains; if nothing was appended since the last flush, no further
        // command is yielded.
        if (paramsCount > 0)
        {
            sb.Length -= GroupSeparator.Length;

            sb.Append('\r');

            yield return new SetParametersCommand(Encoding.ASCII.GetBytes(sb.ToString()), paramsCount);
        }
    }
}
