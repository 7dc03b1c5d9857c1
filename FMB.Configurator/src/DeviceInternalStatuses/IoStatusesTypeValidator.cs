/*
 * Classifies the IO status source as LV-CAN, OBD or Unknown from fixed entries of the internal
 * status dictionary. When lvCanObdPresenceSupported is set, keys 790 and 789 decide, and a byte
 * value of 1 selects that source, with LV-CAN checked first. Otherwise keys 552 and 553 both
 * non-null and non-zero select LV-CAN, and keys 550 and 551 select OBD.
 */
using FMB.WpfCore.InternalStatuses;

namespace FMB.Configurator.DeviceInternalStatuses
{
    public class IoStatusesTypeValidator : IIoStatusesTypeValidator
    {
        public IoStatusesType Validate(Dictionary<uint, InternalStatus> internalStatuses, bool lvCanObdPresenceSupported)
        {
            // Keys 550 to 553 are read before the flag is checked, so the dictionary indexer
            // throws if any of them is missing, even on the flag path.
            var internalStatus = internalStatuses[552];
            var internalStatus2 = internalStatuses[553];
            
            var internalStatus3 = internalStatuses[550];
            var internalStatus4 = internalStatuses[551];

            if (lvCanObdPresenceSupported)
            {
                var internalStatus5 = internalStatuses[790];
                var internalStatus6 = internalStatuses[789];
                
                if (internalStatus5.Value != null && internalStatus5.Value.Equals((byte)1))
                {
                    return IoStatusesType.LvCan;
                }
                
                if (internalStatus6.Value != null && internalStatus6.Value.Equals((byte)1))
                {
                    return IoStatusesType.Obd;
                }

                return IoStatusesType.Unknown;
            }

            // Equals on a boxed value also compares its type, so key 552 counts as zero only when
            // it holds a ushort 0, and key 553 only when it holds a uint 0.
            if (internalStatus.Value != null && internalStatus2.Value != null
                                             && !internalStatus.Value.Equals((ushort)0) && !internalStatus2.Value.Equals(0u))
            {
                return IoStatusesType.LvCan;
            }

            if (internalStatus3.Value != null && internalStatus4.Value != null
                                              && !internalStatus3.Value.Equals(string.Empty) && !internalStatus4.Value.Equals((byte)0))
            {
                return IoStatusesType.Obd;
            }

            return IoStatusesType.Unknown;
        }
    }
}
