using FMB.Core.Localization;
using ResourcesLibrary;
using WPF.Base;

namespace FMB.WpfCore.Controls
{
    /// <summary>
    /// One option in a priority list. Its text is translated in the constructor and again whenever
    /// Value is set.
    /// </summary>
    public class PrioritySwitchItem : Model, ILocalizable
    {
        private string _collectionName;
        private string _text;
        private int _value;

        public PrioritySwitchItem(string collectionName, string propertyId)
        {
            CollectionName = collectionName;
            // This key uses Value as it stands during construction; setting Value afterwards
            // rebuilds the key and the text.
            LocalizationKey = $"{CollectionName}[{Value}]";
            Text =  Translator.Translate(LocalizationKey, "");
            PropertyId = propertyId;
        }

        public int Value
        {
            get => _value;
            set
            {
                SetProperty(ref _value, value);
                LocalizationKey = $"{CollectionName}[{Value}]";
                Text = Translator.Translate(LocalizationKey, "");
            }
        }

        public string CollectionName
        {
            get => _collectionName;
            set => SetProperty(ref _collectionName, value);
        }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public string PropertyId { get; }

        public string LocalizationKey { get; private set; }

        public object[] Params { get; }
    }
}
