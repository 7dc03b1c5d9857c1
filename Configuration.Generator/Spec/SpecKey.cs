/*
 * Carries a spec id, fixed at construction, as an IKey.
 */
namespace Configuration.Generator.Spec;

public class SpecKey : IKey
{
    public SpecKey(int specId)
    {
        SpecId = specId;
    }

    public int SpecId { get; }
}
