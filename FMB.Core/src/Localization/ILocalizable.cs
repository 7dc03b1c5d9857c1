namespace FMB.Core.Localization
{
    /// <summary>
    /// Something shown with translated text: the key it was translated from, the parameter it
    /// belongs to and the values a tooltip may show (for example its limits).
    /// </summary>
    public interface ILocalizable
    {
        string PropertyId { get; }

        string LocalizationKey { get; }

        string Text { get; }

        object[] Params { get; }
    }
}
