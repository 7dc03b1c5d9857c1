/*
 * Delegate signature for handlers receiving ReadRecordsEventArgs from a sender.
 */
namespace FMB.Core.Communication.Events
{
    public delegate void ReadRecordsEventHandler(object sender, ReadRecordsEventArgs args);
}
