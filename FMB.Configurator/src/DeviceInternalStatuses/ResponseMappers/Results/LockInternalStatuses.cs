/*
 * Links a lock number to the status ids of its lock state and battery level; the ids are fixed at
 * construction, and the matching values are filled in afterwards.
 */
namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results
{
    public class LockInternalStatuses
    {
        public LockInternalStatuses(int lockNumber, int lockStatusId, int batteryLevelStatusId)
        {
            LockNumber = lockNumber;
            LockStatusId = lockStatusId;
            BatteryLevelStatusId = batteryLevelStatusId;
        }

        public int LockNumber { get; }
        public int LockStatusId { get; }
        public int LockStatusValue { get; set; }
        public int BatteryLevelStatusId { get; }
        public int BatteryLevelStatusValue { get; set; }
    }
}
