using System;
using WPF.Base;

// ReSharper disable once NullableWarningSuppressionIsUsed
#pragma warning disable 8618

namespace FMB.WpfCore.InternalStatuses
{
    /// <summary>
    /// Represents the internal status of eco driving.
    /// </summary>
    public class EcoDrivingInternalStatus : Model
    {
        private string _count;
        private string _distance;
        private string _fuelConsumption;
        private string _name;
        private string _time;
        private string _toolTip;

        /// <summary>
        /// Initializes a new instance of the <see cref="EcoDrivingInternalStatus" /> class.
        /// </summary>
        public EcoDrivingInternalStatus(string name, string value)
        {
            Name = name;
            // The tooltip is formed as the name plus a ".tooltip" suffix, which looks like a
            // lookup key rather than text meant for display.
            ToolTip = Name + ".tooltip";
            ParseValues(value);
        }

        /// <summary>
        /// Gets or sets the distance value.
        /// </summary>
        public string Distance
        {
            get => _distance;
            set => SetProperty(ref _distance, value);
        }

        /// <summary>
        /// Gets or sets the fuel consumption value.
        /// </summary>        
        public string FuelConsumption
        {
            get => _fuelConsumption;
            set => SetProperty(ref _fuelConsumption, value);
        }

        /// <summary>
        /// Gets or sets the time value.
        /// </summary>
        public string Time
        {
            get => _time;
            set => SetProperty(ref _time, value);
        }

        /// <summary>
        /// Gets or sets the count value.
        /// </summary>
        public string Count
        {
            get => _count;
            set => SetProperty(ref _count, value);
        }

        /// <summary>
        /// Gets or sets the name of the eco driving status.
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// Gets or sets the tooltip of the eco driving status.
        /// </summary>
        public string ToolTip
        {
            get => _toolTip;
            set => SetProperty(ref _toolTip, value);
        }

        /// <summary>
        /// Expects up to four fields separated by semicolons, in this order: distance, fuel
        /// consumption, time, count. Any missing fields stay null and extra fields are ignored.
        /// </summary>
        private void ParseValues(string value)
        {
            // Throws if value is null. An empty string gives one empty field, so Distance becomes
            // empty text.
            string[] values = value.Split(";");
            if (values.Length >= 1)
            {
                Distance = values[0];
            }

            if (values.Length >= 2)
            {
                FuelConsumption = values[1];
            }

            if (values.Length >= 3)
            {
                Time = values[2];
            }

            if (values.Length >= 4)
            {
                Count = values[3];
            }
        }
    }
}
