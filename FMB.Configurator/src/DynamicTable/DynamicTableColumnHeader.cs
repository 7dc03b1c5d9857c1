/*
 * Column header that keeps the raw header string as its localization key and exposes its
 * translation through Text.
 */
using Configuration.Generator.Conventions;
using ResourcesLibrary;
using UI.Core.Factory.Controls;
using UI.Core.Localization;

namespace FMB.Configurator.DynamicTable
{
    public class DynamicTableColumnHeader : ControlBase, ILocalizable
    {
        private string _text;
        /// <summary>
        /// This property has no setter or initializer, so it stays at its default value.
        /// </summary>
        public override ControlType ControlType { get; }
        public string PropertyId { get; }

        public string LocalizationKey { get; private set; }
        public object[] Params { get; }
        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public DynamicTableColumnHeader(string columnHeader)
        {
            LocalizationKey = columnHeader;
            // The header is translated only once, at construction.
            Text = Translator.Translate(LocalizationKey);
        }
    }
}
