/*
 * Byte-sized status data group ids; only Data, with value 1, is defined.
 */
namespace FMB.Core.Helpers.Enums;

public enum ExtendedStatusDataGroups : byte
{
    Data = 1
}
