/*
 * Byte result of an ICCID unlock: 0 means success and 1 means failure.
 */
namespace FMB.Core.Helpers.Enums;

public enum IccidUnlockReturnCode : byte
{
    Success = 0,
    Failed = 1
}
