/*
 * Represents one navigation entry that pairs a translated caption with a ViewModel, and also
 * carries its visibility, disabled flag, selection state and DependOn value.
 */
using System.Windows;
using FMB.Core.Localization;
using ResourcesLibrary;
using WPF.Base;

namespace FMB.WpfCore.Controls
{
    public sealed class MenuItem : Model, ILocalizable
    {
        private DependOn _dependOn;
        private bool _disabled;
        private bool _isSelected;
        private string _text;
        private ViewModel _viewModel;
        private Visibility _visibility;

        public MenuItem(string name, ViewModel viewModel, Visibility visibility, DependOn dependOn)
        {
            // The name becomes the fixed LocalizationKey and is translated once for Text; Text can
            // be replaced later, but the key cannot.
            LocalizationKey = name;
            Text = Translator.Translate(name, "");
            ViewModel = viewModel;
            Visibility = visibility;
            DependOn = dependOn;
        }

        public ViewModel ViewModel
        {
            get => _viewModel;
            set => SetProperty(ref _viewModel, value);
        }

        /// <summary>
        /// IsSelected has no logic here, and nothing in this class clears it on other items.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public DependOn DependOn
        {
            get => _dependOn;
            set => SetProperty(ref _dependOn, value);
        }

        public Visibility Visibility
        {
            get => _visibility;
            set => SetProperty(ref _visibility, value);
        }

        public bool Disabled
        {
            get => _disabled;
            set => SetProperty(ref _disabled, value);
        }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }
        public string PropertyId { get; }

        public string LocalizationKey { get; }

        public object[] Params { get; }
    }
}
