using System.Threading;
using System.Threading.Tasks;
using Configuration.Generator;
using Configurator.Shared.Functional;
using FMB.WpfCore.Controls.Models;
using FMB.WpfCore.Interfaces;
using FMB.WpfCore.Utils;

namespace FMB.Configurator.IO
{
    /// <summary>
    /// The I/O screen: one row per I/O element of the configuration, with its live value while the
    /// screen is shown.
    /// </summary>
    public class IoViewModel : ViewModelAbstract<IoModel>
    {
        private readonly IoGenerator _ioGenerator = new();

        public IoViewModel(IConfigurationProvider configurationProvider)
        {
            Model = _ioGenerator.Model;
            configurationProvider.Provide().OnSuccess(configuration =>
            {
                foreach (var ioConfiguration in configuration.IoConfigurations)
                {
                    _ioGenerator.CreateControls(ioConfiguration, true, false);
                }
            });
        }

        public override IoModel Model { get; set; }

        public override bool HaveInfiniteTask => true;

        public override Task InfiniteScan(CancellationToken cancellationToken) => _ioGenerator.InfiniteScan(cancellationToken);
    }
}
