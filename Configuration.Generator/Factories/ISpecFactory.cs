/*
 * Maps a description's spec id to its key, or to null when the spec has none.
 */
using Configuration.Generator.Spec;

namespace Configuration.Generator.Factories;

public interface ISpecFactory
{
    IKey? Create(int specId);
}
