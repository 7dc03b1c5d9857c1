/*
 * States of a record read: progress stages, an error, and reports of total, corrupted and valid
 * counts.
 */
namespace FMB.Core.Communication.Events
{
    public enum ReadRecordsState
    {
        Error,
        Initializing,
        Transmiting,
        TransmittionEnd,
        TotalRecordsCount,
        CorruptedRecordsCount,
        ValidRecordsCount
    }
}
