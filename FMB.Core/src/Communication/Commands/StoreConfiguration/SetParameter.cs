/*
 * Formats one parameter as "id:value" with the invariant culture, so a double 1.5 for id 10
 * becomes "10:1.5" in any locale.
 */
using System.Globalization;

namespace FMB.Core.Communication.Commands.StoreConfiguration;

public sealed class SetParameter
{
    public SetParameter(int id, object value)
    {
        CommandText = string.Format(CultureInfo.InvariantCulture, "{0}:{1}", id, value);
    }

    public string CommandText { get; }
}
