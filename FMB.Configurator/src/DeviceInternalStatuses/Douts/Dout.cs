/*
 * Bindable model of one digital output holding its id, state and caption; each setter goes through
 * the base class SetProperty.
 */
using WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses.Douts
{
    public class Dout : Model
    {
        private int _id;
        private DoutState _state;
        private string _stateCaption;

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// Id is zero-based and this shows it one-based, e.g. Id 0 displays as 1.
        /// </summary>
        public int DisplayId => _id + 1;

        public DoutState State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }

        public string StateCaption
        {
            get => _stateCaption;
            set => SetProperty(ref _stateCaption, value);
        }
    }
}
