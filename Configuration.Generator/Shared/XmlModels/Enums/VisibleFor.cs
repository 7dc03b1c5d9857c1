namespace Configuration.Generator.Shared.XmlModels.Enums;

/// <summary>
/// Which program variant a collection item is offered in; Both items are offered everywhere.
/// </summary>
public enum VisibleFor
{
    Both,
    All,
    Global,
    Eco6,
    None
}
