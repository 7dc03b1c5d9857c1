namespace FMB.Core.Helpers;

public static class EmptyStringExtensions
{
    /// <summary>
    /// The text itself, or the fallback when the text is null or empty.
    /// </summary>
    public static string IfEmpty(this string text, string fallback) => string.IsNullOrEmpty(text) ? fallback : text;
}
