/*
 * Keyword event for a changed keyword; adds nothing to its base.
 */
namespace FMB.Core.Communication.Events.Notification;

public sealed class KeywordChangedEventArgs : KeywordEventArgs
{
    public KeywordChangedEventArgs(KeywordInfo info) : base(info)
    {
    }
}
