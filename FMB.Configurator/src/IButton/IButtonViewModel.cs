/*
 * View model for the iButton page. It holds the shared Model it is given and exposes the
 * configured iButton items, read from the provider on every get.
 */
using System.Collections.ObjectModel;
using Jalterex.WPF.Base;
using UI.Core;
using UI.Core.Config;

namespace FMB.Configurator.IButton
{
    public class IButtonViewModel : ViewModel
    {
        public Model CommonModel { get; set; }

        public IButtonViewModel(Model commonModelInstance)
        {
            CommonModel = commonModelInstance;
        }

        public ObservableCollection<IbuttonItem> IbuttonItems
        {
            get { return ConfigurationProvider.Instance.Provide().Value.IbuttonConfiguration.IbuttonItems; }
        }
    }
}
