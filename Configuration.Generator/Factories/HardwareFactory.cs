/*
 * Builds HardwareVersion objects with the injected interpreter rather than the default one that
 * the public HardwareVersion constructor creates.
 */
using Configuration.Generator.Interpreters;

namespace Configuration.Generator.Factories;

public class HardwareFactory : IHardwareFactory
{
    private readonly IHardwareVersionInterpreter _interpreter;

    public HardwareFactory(IHardwareVersionInterpreter interpreter)
    {
        _interpreter = interpreter;
    }

    public HardwareVersion Create(string hardwareVersion) => new(hardwareVersion, _interpreter);
}
