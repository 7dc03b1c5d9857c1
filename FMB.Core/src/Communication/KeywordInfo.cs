/*
 * Holds the five comma-separated security status fields of a keyword reply as flags and a retry
 * count.
 */
using System;
using ResourcesLibrary;

namespace FMB.Core.Communication;

public sealed class KeywordInfo
{
    public KeywordInfo(string[] strings)
    {
        // Exactly five fields are required; any other count throws ArgumentOutOfRangeException.
        if (strings.Length != 5)
        {
            throw new ArgumentOutOfRangeException();
        }

        // Only the exact text "1" sets a flag; "01", " 1" or anything else reads as false.
        ResultSuccess = string.Equals(strings[0], "1", StringComparison.Ordinal);
        IsSecured = string.Equals(strings[1], "1", StringComparison.Ordinal);
        IsAuthorized = string.Equals(strings[2], "1", StringComparison.Ordinal);
        IsLocked = string.Equals(strings[3], "1", StringComparison.Ordinal);

        // A non-numeric retry field leaves RetryLeft at 0.
        if (int.TryParse(strings[4], out int retryLeft))
        {
            RetryLeft = retryLeft;
        }
    }

    public bool ResultSuccess { get; set; }

    public bool IsSecured { get; set; }

    public bool IsAuthorized { get; set; }

    public bool IsLocked { get; set; }

    public int RetryLeft { get; set; }

    /// <summary>
    /// What is shown when the device refused a keyword: that it did, and the tries left.
    /// </summary>
    public string RefusedMessage => string.Format(StaticLoc.KeywordNotAccepted, RetryLeft);
}
