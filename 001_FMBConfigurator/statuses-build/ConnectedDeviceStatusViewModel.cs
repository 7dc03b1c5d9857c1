// Build-only stand-in for the statuses worktree (NOT to be merged): the lead writes the real
// ConnectedDeviceStatusViewModel; MaintenanceViewModel needs only these two members.
using WPF.Base;

namespace FMB.Configurator.ConnectedDeviceStatus
{
    public class ConnectedDeviceStatusViewModel : ViewModel
    {
        public bool ScanRunning { get; set; }

        public Task InfiniteScan(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
