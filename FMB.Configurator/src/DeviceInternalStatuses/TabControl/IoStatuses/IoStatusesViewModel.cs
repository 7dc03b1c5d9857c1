/*
 * Exposes one bindable collection of internal statuses whose setter goes through the base
 * SetProperty helper, so only replacing the whole collection passes through that helper.
 */
using System.Collections.Generic;
using FMB.WpfCore.InternalStatuses;
using WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.IoStatuses
{
    public class IoStatusesViewModel : ViewModel
    {
        private ICollection<InternalStatus> _ioItemStatuses;

        public ICollection<InternalStatus> IoItemStatuses
        {
            get => _ioItemStatuses;
            set => SetProperty(ref _ioItemStatuses, value);
        }
    }
}
