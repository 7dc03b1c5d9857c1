/*
 * Builds a control for one configured parameter that shows translated text, a label and a
 * collection of assignable sensors obtained from the resource locator. Create generates the
 * parameter's property from the UiControl. PropertyId is that property's Id in invariant culture,
 * so it needs Property to be set.
 */
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.AssignableSensors;
using FMB.Core.Factory;
using FMB.Core.Localization;

using ResourcesLibrary;
using FMB.Core;
using System.Globalization;

namespace FMB.WpfCore.Controls
{
    public class LlsControl : ControlBase, ILocalizable
    {
        private AssignableSensorsCollection _assignableSensorsCollection;

        private LabelControl _labelControl;

        private string _text;

        public LabelControl LabelControl
        {
            get => _labelControl;
            set => SetProperty(ref _labelControl, value);
        }

        public override ControlType ControlType => ControlType.Lls;

        public AssignableSensorsCollection AssignableSensorsCollection
        {
            get => _assignableSensorsCollection;
            set => SetProperty(ref _assignableSensorsCollection, value);
        }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public string PropertyId => Property.Id.ToString(CultureInfo.InvariantCulture);

        public string LocalizationKey { get; private set; }

        /// <summary>
        /// Params is always an empty array.
        /// </summary>
        public object[] Params => Array.Empty<object>();

        public static LlsControl Create(UiControl uiControl)
        {
            // LocalizationKey and Text both come from the UiControl's Label. The LabelControl is
            // built from the same UiControl, so it also shows the units. ValidationRule copies the
            // UiControl's Validate string unchanged.
            LlsControl control = new()
            {
                LocalizationKey = uiControl.Label,
                Text = Translator.Translate(uiControl.Label, ""),
                Property = PropertyVault.Default.GenerateProperty(uiControl, ""),
                LabelControl = WpfCore.Controls.LabelControl.Create(uiControl),
                ValidationRule = uiControl.Validate,
                AssignableSensorsCollection = ResourceLocator.GetInstance<AssignableSensorsCollection>()
            };


            return control;
        }
    }
}
