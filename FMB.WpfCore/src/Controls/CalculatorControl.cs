/*
 * Wraps a Calculator for display as a calculator control. One factory builds it from a UiControl's
 * Calculator member, and the other builds it straight from a CalculatorModel.
 */
using FMB.Core.Factory;
using FMB.Core.ValidationRules;
using FMB.Core.Localization;
using FMB.WpfCore.Controls.Calculators;

namespace FMB.WpfCore.Controls
{
    using Configuration.Generator.Conventions;
    using Configuration.Generator.Shared.XmlModels;
    using Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator;

    public class CalculatorControl : ControlBase
    {
        /// <summary>
        /// Set only by the two Create methods through object initialisers.
        /// </summary>
        public Calculator Calculator { get; private set; }

        public override ControlType ControlType => ControlType.Calculator;

        public static CalculatorControl Create(UiControl uiControl)
        {
            return new CalculatorControl
            {
                Calculator = new Calculator(uiControl.Calculator),
            };
        }

        public static CalculatorControl Create(CalculatorModel calculatorModel)
        {
            return new CalculatorControl
            {
                Calculator = new Calculator(calculatorModel),
            };
        }
    }
}
