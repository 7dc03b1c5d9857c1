/*
 * Holds one measurement as a pair of values, a user value and a device value, each set through the
 * base Model's SetProperty.
 */
using WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses
{
    public class LlsMeasurement : Model
    {
        private double _deviceValue;
        private double _userValue;

        public double UserValue 
        { 
            get => _userValue;
            set => SetProperty(ref _userValue, value);
        }

        public double DeviceValue
        {
            get => _deviceValue;
            set => SetProperty(ref _deviceValue, value);
        }
    }
}
