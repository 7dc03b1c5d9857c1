namespace WPF.Base.Utils
{
    /// <summary>
    /// Names the view that displays the marked view model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DynamicContentAttribute : Attribute
    {
        public DynamicContentAttribute(Type viewType)
        {
            ViewType = viewType;
        }

        public Type ViewType { get; }
    }
}
