/*
 * Describes a bit-mask control, built only through Create from a UiControl description because the
 * constructor is private. Create uses the label both as the localization key and, translated, as
 * the displayed text. It also copies the validation rule and the disabled and read-only flags, and
 * generates the bound property through PropertyVault.
 */
using System.Globalization;
using FMB.Core;
using FMB.Core.Conventions;
using FMB.Core.Factory;
using FMB.Core.ValidationRules;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Localization;
using ResourcesLibrary;

namespace FMB.WpfCore.Controls
{
    public class BitMaskControl : ControlBase, ILocalizable
    {
        private string _text;

        private BitMaskControl()
        {

        }

        public override ControlType ControlType => ControlType.BitMask;

        /// <summary>
        /// Formats the generated property's id with invariant culture. It relies on Property, which
        /// Create sets.
        /// </summary>
        public string PropertyId => Property.Id.ToString(CultureInfo.InvariantCulture);
        public string LocalizationKey { get; private set; }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        /// <summary>
        /// Never assigned, so it stays null.
        /// </summary>
        public object[] Params { get; }

        public static BitMaskControl Create(UiControl uiControl)
        {
            return new BitMaskControl
            {
                LocalizationKey = uiControl.Label,
                Text =  Translator.Translate(uiControl.Label),
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                Property = PropertyVault.Default.GenerateProperty(uiControl)
            };
        }
    }
}
