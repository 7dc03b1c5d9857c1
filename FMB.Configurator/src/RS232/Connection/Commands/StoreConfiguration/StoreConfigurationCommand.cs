/*
 * Save command with no arguments; the device receives ":cfg_save" followed by a carriage return.
 */
namespace FMB.Configurator.RS232.Connection.Commands.StoreConfiguration
{
    public class StoreConfigurationCommand : CommanBase
    {
        public StoreConfigurationCommand() : base(":cfg_save")
        {
        }
    }
}
