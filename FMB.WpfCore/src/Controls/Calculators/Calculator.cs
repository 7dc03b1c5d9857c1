/*
 * View model for an eco-driving calculator. The constructor reads initial weight and power, with
 * their ranges and steps, from a CalculatorModel, and fills three option lists for drive type,
 * driving mode and transmission. Changing any of the five inputs reruns Calculate. While
 * IsExpanded is true, Calculate works out a base value D6 and writes three scaled values to
 * PropertyVault.Default under the acceleration, cornering and braking ids. Changing IsExpanded
 * alone writes nothing; values are written on the next input change.
 */
using Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator;
using FMB.Core.Factory;
using System;
using System.Collections.Generic;
using WPF.Base;

namespace FMB.WpfCore.Controls.Calculators
{
    public class Calculator : Model
    {
        public Calculator(CalculatorModel model)
        {
            _accelerationId = model.AccelerationId;
            _brakingId = model.BrakingId;
            _corneringId = model.CorneringId;
            // These assignments go through the setters and call Calculate, but IsExpanded is still
            // false, so construction writes nothing to the vault.
            VehicleWeight = model.EcoDrivingParameters.WeightParameter.Weight;
            MinWeight = model.EcoDrivingParameters.WeightParameter.MinWeight;
            MaxWeight = model.EcoDrivingParameters.WeightParameter.MaxWeight;
            WeightIncrement = model.EcoDrivingParameters.WeightParameter.WeightIncrement;
            VehiclePower = model.EcoDrivingParameters.PowerParameter.Power;
            MinPower = model.EcoDrivingParameters.PowerParameter.MinPower;
            MaxPower = model.EcoDrivingParameters.PowerParameter.MaxPower;
            PowerIncrement = model.EcoDrivingParameters.PowerParameter.PowerIncrement;

            // The numbers given to LabelControl.Create are the values that Calculate's switches
            // accept.
            DriveTypes = new List<LabelControl> { LabelControl.Create("FWD", 0), LabelControl.Create("RWD", 1), LabelControl.Create("AWD", 2) };
            DrivingModes = new List<LabelControl> { LabelControl.Create("Sensitive", 0), LabelControl.Create("Normal", 1), LabelControl.Create("InsensitiveClutch", 2) };
            TransmissionTypes = new List<LabelControl> { LabelControl.Create("Manual", 0), LabelControl.Create("Automatic", 1), LabelControl.Create("DualClutch", 2) };
        }

        public List<LabelControl> DriveTypes { get; set; }
        public List<LabelControl> DrivingModes { get; set; }
        public List<LabelControl> TransmissionTypes { get; set; }

        public int MinWeight { get; set; }
        public int MaxWeight { get; set; }
        public int WeightIncrement { get; set; }

        public int MinPower { get; set; }
        public int MaxPower { get; set; }
        public int PowerIncrement { get; set; }

        public int TransmissionType
        {
            get => _transmissionType;
            set
            {
                // Calculate runs after every assignment, whether or not SetProperty found a new
                // value.
                SetProperty(ref _transmissionType, value);
                Calculate();
            }
        }

        public int DrivingMode
        {
            get => _drivingMode;
            set
            {
                SetProperty(ref _drivingMode, value);
                Calculate();
            }
        }

        public int DriveType
        {
            get => _driveType;
            set
            {
                SetProperty(ref _driveType, value);
                Calculate();
            }
        }

        public int VehiclePower
        {
            get => _vehiclePower;
            set
            {
                SetProperty(ref _vehiclePower, value);
                Calculate();
            }
        }

        public int VehicleWeight
        {
            get => _vehicleWeight;
            set
            {
                SetProperty(ref _vehicleWeight, value);
                Calculate();
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                SetProperty(ref _isExpanded, value);
            }
        }

        /// <summary>
        /// Property ids in PropertyVault that receive the acceleration, braking and cornering
        /// results.
        /// </summary>
        private readonly int _accelerationId;
        private readonly int _brakingId;
        private readonly int _corneringId;
        private int _driveType;
        private int _drivingMode;
        private bool _isExpanded;
        private int _transmissionType;
        private int _vehiclePower;
        private int _vehicleWeight;

        private void Calculate()
        {
            if (!IsExpanded)
            {
                return;
            }

            // Drive type factor: 0 gives 1.0, 1 gives 0.9, 2 gives 0.85, and any other value gives
            // 0.0.
            double D3 = DriveType switch
            {
                0 => 1.0,
                1 => 0.9,
                2 => 0.85,
                _ => 0.0
            };

            double E3 = TransmissionType switch
            {
                0 => 1.0,
                1 => 1.1,
                2 => 0.925,
                _ => 0.0
            };

            // Worked case: weight 1500 and power 100 with both factors 1.0 give (3306.9 / 134.1) *
            // 0.9 ≈ 22.19, and raised to the power 0.75 that is about 10.23.
            double D5 = Math.Pow(((VehicleWeight * 2.2046) / (VehiclePower * 1.341)) * D3 * E3 * 0.9, 0.75);
            // Rounds twice, first to 2 decimals, then to 1 decimal after scaling by 0.8.
            // Continuing the example, 27.78 / 10.23 ≈ 2.72, and 2.72 * 0.8 = 2.176, which rounds
            // to 2.2.
            double D6 = Math.Round(Math.Round(27.77777777777778 / D5, 2) * 0.8, 1);

            // Each mode scales D6 by its own multipliers. In the example, Normal gives about 2.42
            // acceleration, 3.08 cornering and 2.64 braking. A mode outside 0 to 2 writes nothing.
            switch (DrivingMode)
            {
                case 0:
                    PropertyVault.Default.UpdateProperty(_accelerationId, 0.9 * D6);
                    PropertyVault.Default.UpdateProperty(_corneringId, 1.2 * D6);
                    PropertyVault.Default.UpdateProperty(_brakingId, 1.0 * D6);
                    break;

                case 1:
                    PropertyVault.Default.UpdateProperty(_accelerationId, 1.1 * D6);
                    PropertyVault.Default.UpdateProperty(_corneringId, 1.4 * D6);
                    PropertyVault.Default.UpdateProperty(_brakingId, 1.2 * D6);
                    break;

                case 2:
                    PropertyVault.Default.UpdateProperty(_accelerationId, 1.3 * D6);
                    PropertyVault.Default.UpdateProperty(_corneringId, 1.8 * D6);
                    PropertyVault.Default.UpdateProperty(_brakingId, 1.4 * D6);
                    break;
            }
        }
    }
}
