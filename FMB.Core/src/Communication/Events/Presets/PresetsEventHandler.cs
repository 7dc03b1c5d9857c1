/*
 * Delegate signature for handlers receiving PresetsEventArgs from a sender.
 */
namespace FMB.Core.Communication.Events.Presets
{
    public delegate void PresetsEventHandler(object sender, PresetsEventArgs e);
}
