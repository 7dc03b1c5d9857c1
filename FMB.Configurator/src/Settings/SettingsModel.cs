/*
 * Holds the list of available cultures and the index of the chosen one. Assigning the index
 * switches the current thread's culture and UI culture, and the localization dictionary's culture,
 * to that entry. It then saves the entry's name as the stored Locale setting. CultureInfos must be
 * filled before SelectedCulture is set.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using FMB.Configurator.Properties;
using Teltonika.WPF.Base;
using UI.Core.Localization;
using WPFLocalizeExtension.Engine;

namespace FMB.Configurator.Settings
{
    public class SettingsModel : Model
    {
        public SettingsModel()
        {
            CultureInfos = new ObservableCollection<CultureInfo>();
        }

        private ObservableCollection<CultureInfo> _cultureInfos;

        public ObservableCollection<CultureInfo> CultureInfos
        {
            get { return _cultureInfos; }
            set { SetProperty(ref _cultureInfos, value); }
        }

        private int _cultureNum;

        public int SelectedCulture
        {
            get { return _cultureNum; }
            set
            {
                // The setter applies and saves the culture on every assignment, even an unchanged
                // index. The value must lie in 0..Count-1 because it is used directly as an index.
                SetProperty(ref _cultureNum, value);

                var newCulture = CultureInfos[value];
                Thread.CurrentThread.CurrentCulture = newCulture;
                Thread.CurrentThread.CurrentUICulture = newCulture;
                LocalizeDictionary.Instance.Culture = newCulture;

                Properties.Settings.Default.Locale = newCulture.Name;
                Properties.Settings.Default.Save();
            }
        }

    }
}
