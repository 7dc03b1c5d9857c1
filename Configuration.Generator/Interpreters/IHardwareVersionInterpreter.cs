/*
 * Splits a hardware version string into a header, a version and an optional alias.
 */
namespace Configuration.Generator.Interpreters;

public interface IHardwareVersionInterpreter
{
    (string Header, string Version, string? Alias) Interpret(string hardwareVersion);
}
