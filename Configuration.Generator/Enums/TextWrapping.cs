namespace Configuration.Generator.Enums;

/// <summary>
/// Names as in System.Windows.TextWrapping; NoWrap is the default.
/// </summary>
public enum TextWrapping
{
    NoWrap,
    Wrap
}
