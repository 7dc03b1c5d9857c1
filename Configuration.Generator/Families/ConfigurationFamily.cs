namespace Configuration.Generator.Families;

/// <summary>
/// A brand family with the description files found in its location.
/// </summary>
public sealed record ConfigurationFamily(string Name, IReadOnlyList<string> DescriptionFiles);
