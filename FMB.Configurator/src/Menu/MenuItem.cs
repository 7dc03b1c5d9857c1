using Teltonika.WPF.Base;

namespace FMB.Configurator.Menu
{
    /// <summary>
    /// To decouple menu item from its view, we separate it in "model" and "view" part.
    /// </summary>
    public class MenuItem : Model
    {
        #region Fields
        /// <summary>
        /// Caption and view model are fixed at construction and never change, so only the selection
        /// state raises change notifications.
        /// </summary>
        private readonly string _caption;
        private readonly ViewModel _viewModel;
        private bool _isSelected;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes an instance of <see cref="MenuItem"/> class.
        /// </summary>
        /// <param name="caption">A caption of configuration window.</param>
        /// <param name="viewModel">A view model that represents a content for 
        /// configuration window.</param>
        public MenuItem(string caption, ViewModel viewModel)
        {
            _caption = caption;
            _viewModel = viewModel;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets a caption of configuration window.
        /// </summary>
        /// <remarks>Caption also is used as menu item name.</remarks>
        public string Caption { get { return _caption; } }

        /// <summary>
        /// Gets a view model that represents a content for 
        /// configuration window.
        /// </summary>
        public ViewModel ViewModel { get { return _viewModel; } }

        /// <summary>
        /// Gets or sets a flag indicating whether menu item is currently
        /// selected or not.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            // SetProperty keeps the menu and its bound views in step when the selection changes
            // from either side.
            set { SetProperty(ref _isSelected, value); }
        }
        #endregion
    }
}
