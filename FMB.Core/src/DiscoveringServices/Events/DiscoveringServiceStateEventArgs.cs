/*
 * Command that starts or stops the discovery services. The private constructor leaves Run and Stop
 * as the only instances; each is created on first access.
 */
using System;

namespace FMB.Core.DiscoveringServices.Events
{
    public sealed class DiscoveringServiceStateEventArgs : EventArgs
    {
        private static DiscoveringServiceStateEventArgs _run;
        private static DiscoveringServiceStateEventArgs _stop;

        private DiscoveringServiceStateEventArgs(DiscoveringServiceState state)
        {
            State = state;
        }

        /// <summary>
        /// Later reads return the same cached object.
        /// </summary>
        public static DiscoveringServiceStateEventArgs Run => _run ?? (_run = new DiscoveringServiceStateEventArgs(DiscoveringServiceState.Run));

        public static DiscoveringServiceStateEventArgs Stop => _stop ?? (_stop = new DiscoveringServiceStateEventArgs(DiscoveringServiceState.Stop));

        public DiscoveringServiceState State { get; }
    }
}
