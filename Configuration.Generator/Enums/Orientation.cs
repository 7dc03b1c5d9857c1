namespace Configuration.Generator.Enums;

/// <summary>
/// Same names and values as System.Windows.Controls.Orientation, so a cast converts it.
/// </summary>
public enum Orientation
{
    Horizontal = 0,
    Vertical = 1
}
