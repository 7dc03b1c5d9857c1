/*
 * View model holding the shared Model for bindings, and exposing the data acquisition section of
 * the current configuration.
 */
using UI.Core;
using UI.Core.Config;
using Jalterex.WPF.Base;

namespace FMB.Configurator.DataAcquisition
{
    public class DataAcquisitionViewModel : ViewModel
    {
        private Model _commonModel;

        public Model CommonModel
        {
            get { return _commonModel; }
            set { SetProperty(ref _commonModel, value); }
        }

        public DataAcquisitionViewModel(Model commonModel)
        {
            CommonModel = commonModel;
        }

        public DataAcquisitionConfiguration DataAcquisitionConfiguration
        {
            // Not cached: each read calls Provide() and takes its Value again.
            get { return ConfigurationProvider.Instance.Provide().Value.DataAcquisitionConfiguration; }
        }
    }
}
