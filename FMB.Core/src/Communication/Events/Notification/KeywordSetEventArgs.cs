/*
 * Keyword event for a keyword being set; adds nothing to its base.
 */
namespace FMB.Core.Communication.Events.Notification;

public sealed class KeywordSetEventArgs : KeywordEventArgs
{
    public KeywordSetEventArgs(KeywordInfo info) : base(info)
    {
    }
}
