namespace WPF.Base
{
    /// <summary>
    /// Base of view models. The view model that shows another one calls OnChangedInit when it
    /// becomes the current content and OnChangeCleanup when it is left; both do nothing here.
    /// </summary>
    public abstract class ViewModel : Model
    {
        public virtual void OnChangedInit()
        {
        }

        public virtual void OnChangeCleanup()
        {
        }
    }
}
