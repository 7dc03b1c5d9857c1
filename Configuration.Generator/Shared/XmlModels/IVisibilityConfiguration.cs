namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// Enable and visibility rules of a described element. EnableDependOn and VisibilityDependOn are
/// expressions such as "12:1 AND 15:0,2 OR 7:3"; the *Values lists apply to the one parameter
/// VisibilityDependOnId (0 or less: none).
/// </summary>
public interface IVisibilityConfiguration
{
    string EnableDependOn { get; }

    string VisibilityDependOn { get; }

    int VisibilityDependOnId { get; }

    string VisibilityDependOnValues { get; }

    string InvisibilityDependOnValues { get; }

    string EnableOnValues { get; }

    string DisableOnValues { get; }
}
