/*
 * Carries the help object that ToolTipControl sends through Messenger when Z is released.
 */
using System;
using UI.Core.Localization;

namespace FMB.Configurator.Tooltip.CustomControl
{
    public class ToolTipEventArgs : EventArgs
    {
        public HelpObject HelpObject { get; private set; }

        public ToolTipEventArgs(HelpObject helpObject) => HelpObject = helpObject;
    }
}
