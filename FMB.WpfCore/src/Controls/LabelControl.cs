/*
 * Holds a translated label text together with the key it was translated from, so the text can be
 * produced again from LocalizationKey. The three Create overloads differ in their input: a
 * UiControl's label with a group-name fallback and units, a separate property ID plus a key, or a
 * key paired with an integer Value.
 */
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Helpers;
using FMB.Core.Localization;
using ResourcesLibrary;

namespace FMB.WpfCore.Controls
{
    public class LabelControl : ControlBase, ILocalizable
    {
        private string _text;

        private int _value;

        public override ControlType ControlType => ControlType.Label;

        public int Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public string PropertyId { get; private set; }

        public string LocalizationKey { get; private set; }

        public object[] Params { get; }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public static LabelControl Create(UiControl uiControl, string groupName = "")
        {
            // The label, passed through IfEmpty with groupName, serves as the key. The text adds
            // the control's units through TranslateWithUnits, while LocalizationKey keeps the key
            // without them.
            LabelControl labelControl = new()
            {
                Text = Translator.TranslateWithUnits(uiControl.Label.IfEmpty(groupName), uiControl.Units),
                LocalizationKey = uiControl.Label.IfEmpty(groupName)
            };

            return labelControl;
        }

        public static LabelControl Create(object primaryLocalizationKey, string defaultValue)
        {
            // Only this overload sets PropertyId; the other two leave it null.
            LabelControl labelControl = new()
            {
                PropertyId = primaryLocalizationKey.ToString(),
                Text = Translator.Translate(defaultValue, ""),
                LocalizationKey = defaultValue
            };

            return labelControl;
        }

        public static LabelControl Create(string localizationKey, int value)
        {
            LabelControl labelControl = new()
            {
                Text = Translator.Translate(localizationKey, ""),
                LocalizationKey = localizationKey,
                Value = value
            };

            return labelControl;
        }
    }
}
