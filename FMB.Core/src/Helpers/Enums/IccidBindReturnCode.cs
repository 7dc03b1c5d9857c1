/*
 * Byte result of an ICCID bind: 0 means success and 1 means failure.
 */
namespace FMB.Core.Helpers.Enums;

public enum IccidBindReturnCode : byte
{
    Success = 0,
    Failed = 1
}
