using WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses
{
    /// <summary>
    /// Eco-driving totals for one band of a range (e.g. an engine speed band). The status value is
    /// "range;distance;fuel consumption;time"; missing fields stay null and extra ones are ignored.
    /// </summary>
    public class EcoDrivingInternalRangeStatus : Model
    {
        private string _distance;
        private string _fuelConsumption;
        private string _name;
        private string _range;
        private string _time;

        public EcoDrivingInternalRangeStatus(string name, string value)
        {
            Name = name;
            var values = value.Split(';');
            Range = values.ElementAtOrDefault(0);
            Distance = values.ElementAtOrDefault(1);
            FuelConsumption = values.ElementAtOrDefault(2);
            Time = values.ElementAtOrDefault(3);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Range
        {
            get => _range;
            set => SetProperty(ref _range, value);
        }

        public string Distance
        {
            get => _distance;
            set => SetProperty(ref _distance, value);
        }

        public string FuelConsumption
        {
            get => _fuelConsumption;
            set => SetProperty(ref _fuelConsumption, value);
        }

        public string Time
        {
            get => _time;
            set => SetProperty(ref _time, value);
        }
    }
}
