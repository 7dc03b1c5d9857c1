using Configuration.Generator.Spec;

namespace Configuration.Generator.Factories;

/// <summary>
/// The default spec 1 has no key.
/// </summary>
public class SpecFactory : ISpecFactory
{
    private const int DefaultSpecId = 1;

    public IKey? Create(int specId) => specId == DefaultSpecId ? null : new SpecKey(specId);
}
