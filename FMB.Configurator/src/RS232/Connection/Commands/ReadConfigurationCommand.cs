/*
 * Two commands with no arguments, one to read the configuration and one to connect. Each is sent
 * as its base text plus a carriage return.
 */
namespace FMB.Configurator.RS232.Connection.Commands
{
    public class ReadConfigurationCommand : CommanBase
    {
        public ReadConfigurationCommand() : base(":cfg_getcfg")
        {
        }
    }

    public class ConnectCommand : CommanBase
    {
        public ConnectCommand() : base(":cfg_connect")
        {
        }
    }
}
