/*
 * Info query with no arguments; the device receives ":cfg_info:?" followed by a carriage return.
 */
namespace FMB.Configurator.RS232.Connection.Commands
{
    public class InfoCommand : CommanBase
    {
        public InfoCommand() : base(":cfg_info:?")
        {
        }
    }
}
