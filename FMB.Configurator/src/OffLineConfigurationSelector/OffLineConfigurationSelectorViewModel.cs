/*
 * On construction, the view model scans every XML file under the Configurations folder beside the
 * executable. It registers each file with the shared ConfigurationProvider against this assembly's
 * version, and lists those that register successfully in OfflineConfigurations. Its async command
 * receives a configuration title and asks the provider to make that configuration current. It
 * raises OnOfflineConfigurationSelected only when that succeeds. Property setters go through
 * SetProperty so bound views see the changes.
 */
using FunctionalExtensions;
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.IO;
using Jalterex.WPF.Base;
using System.Windows;
using System.Threading.Tasks;
using UI.Core.Config;
using Microsoft.Runtime.CompilerServices;
using UI.Core;

namespace FMB.Configurator.OffLineConfigurationSelector
{
    /// <summary>
    /// View model class for offline configuration selector UserControl
    /// </summary>
    public class OffLineConfigurationSelectorViewModel : ViewModel
    {
        #region backing fields

        private AsyncCommand<string> _selectOfflineConfigurationAsyncCommand;
        private ObservableCollection<Configuration> _offlineConfigurations;
        private string _selectedConfigurationVersion;

        #endregion backing fields

        #region InquirerEvent
        /// <summary>
        /// Starts with an empty delegate, so raising the event needs no null check when nobody has
        /// subscribed.
        /// </summary>
        public event Events.OfflineConfigurationSelectorEventHandler OnOfflineConfigurationSelected = delegate { };
        #endregion InquirerEvent

        #region Properties

        /// <summary>
        /// Gets or sets <see cref="AsyncCommand{T}"/> command for starting offline configuration
        /// </summary>
        public AsyncCommand<string> SelectOfflineConfigurationAsyncCommand
        {
            get
            {
                return _selectOfflineConfigurationAsyncCommand;
            }

            set
            {
                SetProperty(ref _selectOfflineConfigurationAsyncCommand, value);
            }
        }

        /// <summary>
        /// Gets or sets collection of <see cref="Configuration"/> objects available for offline configuration 
        /// </summary>
        public ObservableCollection<Configuration> OfflineConfigurations
        {
            get
            {
                return _offlineConfigurations;
            }

            set
            {
                SetProperty(ref _offlineConfigurations, value);
            }
        }

        /// <summary>
        /// Gets or sets the version of selected configuration
        /// </summary>
        public string SelectedConfigurationVersion
        {
            get
            {
                return _selectedConfigurationVersion;
            }

            set
            {
                SetProperty(ref _selectedConfigurationVersion, value);
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor for <see cref="OffLineConfigurationSelectorViewModel"/> class
        /// </summary>
        public OffLineConfigurationSelectorViewModel()
        {
            OfflineConfigurations = new ObservableCollection<Configuration>();
            // The command parameter is the configuration title that is passed on to
            // SetCurrentConfigurationByTitle.
            SelectOfflineConfigurationAsyncCommand = new AsyncCommand<string>(OnSelectOfflineConfigurationAsyncCommand);

            string configurationsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configurations");
            // Subfolders are searched too. Directory.GetFiles throws if the Configurations folder
            // does not exist, which makes the constructor fail.
            var configFilePaths = Directory.GetFiles(configurationsPath, "*.xml", SearchOption.AllDirectories);

            foreach (var file in configFilePaths)
            {
                // Failed results are skipped without notice, so a file the provider rejects does
                // not appear in the list.
                var result = ConfigurationProvider.Instance.AddConfiguration(file, Assembly.GetExecutingAssembly().GetName().Version);

                if (result.IsSuccess)
                {
                    OfflineConfigurations.Add(result.Value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Triggered when clicked start offline configuration button
        /// </summary>
        private async Task OnSelectOfflineConfigurationAsyncCommand(string item, System.Threading.CancellationToken arg)
        {
            // The provider call runs synchronously, and FromResult only wraps its finished result
            // so the method can be awaited. The event therefore fires on the calling thread before
            // the returned task completes.
            await TaskEx
                .FromResult(ConfigurationProvider.Instance.SetCurrentConfigurationByTitle(item)
                .OnSuccess(RaiseOfflineConfigurationSelected));
        }

        private void RaiseOfflineConfigurationSelected()
        {
            // The args carry no data, so the chosen configuration is held only as the provider's
            // current configuration.
            OnOfflineConfigurationSelected(this, new Events.OfflineConfigurationSelectorEventArgs());
        }
    }
}
