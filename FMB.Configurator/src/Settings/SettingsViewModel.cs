/*
 * Builds the settings model and fills it with the localization provider's cultures. It then
 * restores the saved Locale by finding the culture whose Name matches it and selecting that index,
 * which reapplies the culture to the thread and the dictionary.
 */
using System.Linq;
using FMB.Configurator.Properties;
using Teltonika.WPF.Base;
using UI.Core.Localization;
using System;
using WPFLocalizeExtension.Engine;

namespace FMB.Configurator.Settings
{
    public class SettingsViewModel : ViewModel
    {
        private SettingsModel _settingsModel;
        public SettingsModel SettingsModel
        {
            get { return _settingsModel; }
            set { SetProperty(ref _settingsModel, value); }
        }

        public SettingsViewModel()
        {
            SettingsModel = new SettingsModel();
            SettingsModel.CultureInfos = LocalizationProvider.Instance.GetCultures();

            var culture = Properties.Settings.Default.Locale;
            var currentCulture = SettingsModel.CultureInfos.FirstOrDefault(x => x.Name == culture);
            SettingsModel.SelectedCulture = SettingsModel.CultureInfos.IndexOf(currentCulture);
        }

    }

}
