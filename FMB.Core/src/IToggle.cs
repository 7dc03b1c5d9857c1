/*
 * Switches the Dout with a given integer id on or off, asynchronously.
 */
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;

namespace FMB.Core;

public interface IToggle
{
    Task<Result> ToggleOnDout(int id, CancellationToken cancellationToken);
    Task<Result> ToggleOffDout(int id, CancellationToken cancellationToken);
}
