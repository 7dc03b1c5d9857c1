/*
 * Names the two link kinds a connection can use: Com and BlueTooth.
 */
namespace FMB.Configurator.RS232
{
    public enum ConnectionType
    {
        Com,
        BlueTooth
    }
}
