/*
 * Reset command with no arguments; the device receives ":cfg_default" followed by a carriage
 * return.
 */
namespace FMB.Configurator.RS232.Connection.Commands
{
    public class ResetToDefaultCommand : CommanBase
    {
        public ResetToDefaultCommand() : base(":cfg_default")
        {
        }
    }
}
