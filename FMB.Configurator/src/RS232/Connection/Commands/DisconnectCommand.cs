/*
 * Disconnect command with no arguments; it adds nothing to the base, so the device receives
 * ":cfg_disconnect" and a carriage return.
 */
namespace FMB.Configurator.RS232.Connection.Commands
{
    public sealed class DisconnectCommand : CommanBase
    {
        public DisconnectCommand() : base(":cfg_disconnect")
        {
        }
    }
}
