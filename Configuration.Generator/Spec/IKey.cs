namespace Configuration.Generator.Spec;

/// <summary>
/// Marks a configuration made for a spec other than the default spec 1.
/// </summary>
public interface IKey
{
    int SpecId { get; }
}
