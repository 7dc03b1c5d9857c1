/*
 * Reboot progress stages, from Starting through to Completed or Failed.
 */
namespace FMB.Core.Communication.Events
{
    public enum DeviceRebootState
    {
        Starting,
        DeviceInfoUpdateRequired,
        Completed,
        Failed
    }
}
