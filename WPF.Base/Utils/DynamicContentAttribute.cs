namespace WPF.Base.Utils
{
    /// <summary>
    /// Names the view that displays the marked view model. Nothing reads it at run time: the
    /// views are paired with their view models by data templates.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DynamicContentAttribute : Attribute
    {
        public DynamicContentAttribute(Type viewType)
        {
        }
    }
}
