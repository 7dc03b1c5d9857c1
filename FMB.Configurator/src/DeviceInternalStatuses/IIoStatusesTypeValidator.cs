using FMB.WpfCore.InternalStatuses;

namespace FMB.Configurator.DeviceInternalStatuses
{
    public interface IIoStatusesTypeValidator
    {
        /// <summary>
        /// Needs the statuses 550-553, and 789-790 when lvCanObdPresenceSupported, to be present.
        /// </summary>
        IoStatusesType Validate(Dictionary<uint, InternalStatus> internalStatuses, bool lvCanObdPresenceSupported);
    }
}
