/*
 * Two values for a firmware update's progress: Transmiting or Error.
 */
namespace FMB.Core.Conventions;

public enum FirmwareUpdateState
{
    Transmiting,
    Error
}
