/*
 * Two menu kinds, Generated and Constant, numbered 0 and 1 by default.
 */
namespace FMB.Configurator.Events;
public enum MenuType
{
    Generated,
    Constant
}
