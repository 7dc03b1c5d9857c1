/*
 * Shared base for keyword events, holding the KeywordInfo the subclass passes in.
 */
namespace FMB.Core.Communication.Events.Notification;

public abstract class KeywordEventArgs : EventArgs
{
    protected KeywordEventArgs(KeywordInfo keywordInfo)
    {
        KeywordInfo = keywordInfo;
    }

    public KeywordInfo KeywordInfo { get; }
}
