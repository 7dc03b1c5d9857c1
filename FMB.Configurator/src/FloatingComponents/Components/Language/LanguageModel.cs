/*
 * Holds the offered languages and the index of the selected one. Setting SelectedCulture saves the
 * chosen culture name in user settings and switches the WPFLocalizeExtension, RESX and JSON
 * translation cultures. It then raises change notifications and closes the floating panel.
 */
using System.Collections.ObjectModel;
using FMB.Configurator.Properties;
using ResourcesLibrary;
using FMB.Core.EventMessenger;
using WPF.Base;
using WPFLocalizeExtension.Engine;
using FMB.Configurator.Events;

namespace FMB.Configurator.FloatingComponents.Components.Language
{
    public sealed class LanguageModel : Model
    {
        private ObservableCollection<LanguageInfo> _languages;
        private int _index;

        public LanguageModel()
        {
            Languages = new ObservableCollection<LanguageInfo>();
        }

        public ObservableCollection<LanguageInfo> Languages
        {
            get => _languages;
            set => SetProperty(ref _languages, value);
        }

        public int SelectedCulture
        {
            get => _index;
            set
            {
                // Selecting the same index again does nothing, so the settings are not re-saved.
                if (_index == value)
                {
                    return;
                }

                _index = value;
                // The index must lie within Languages, or the indexer throws.
                var language = Languages[_index];

                OnPropertyChanging(nameof(SelectedCulture));
                // The culture name is saved to user settings, so the choice is persisted.
                Properties.Settings.Default.Locale = language.Name;
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                Properties.Settings.Default.Save();
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'System.Configuration.SettingsBase' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                //Sets the culture for extension localization
                LocalizeDictionary.Instance.Culture = language.Culture;

                //Sets the culture for the .RESX translations
                StaticLoc.Culture = language.Culture;

                //Sets the culture for the .JSON translations
                Translator.SetCulture(language.Culture);

                OnPropertyChanged(nameof(SelectedCulture));
                // Sends FloatingComponentType.None, which
                // FloatingComponentTypeToVisibilityConverter maps to Collapsed.
                Messenger.Instance.Send(new FloatingViewChangeEventArgs(FloatingComponentType.None));
            }
        }
    }
}
