/*
 * Capture operations: log text gathered over a timeout, a dump saved into a directory, and Acc
 * capture that is started for a given time, stopped, then uploaded from a log directory as
 * AccResult items.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;

namespace FMB.Core;

public interface ICapture
{
    Task<Result<StringBuilder>> CaptureLog(TimeSpan logCaptureTimeout, CancellationToken cancellationToken);
    Task<Result> CaptureDump(string directoryPath, CancellationToken cancellationToken);

    Task<Result> StartCaptureAcc(int accCaptureTime, CancellationToken cancellationToken);
    Task<Result> StopCaptureAcc(CancellationToken cancellationToken);
    Task<Result<List<AccResult>>> UploadAccData(string logDir, CancellationToken cancellationToken);
}
