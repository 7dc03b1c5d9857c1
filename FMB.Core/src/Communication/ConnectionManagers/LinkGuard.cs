/*
 * Pairs an already-acquired AsyncSemaphore with the ILink it protects and releases the semaphore
 * when disposed or, if Dispose is not called, when finalized; after release, Link returns null.
 */
using FMB.Core.Helpers;
using SerialPortWrapper;
using System;
using System.Threading;

namespace FMB.Core.Communication.ConnectionManagers;

public sealed class LinkGuard : IDisposable
{
    private ILink? _link;
    private AsyncSemaphore? _semaphore;

    public LinkGuard(AsyncSemaphore semaphore, ILink link)
    {
        _semaphore = semaphore;
        _link = link;
    }

    public ILink? Link => _link;

    public void Dispose()
    {
        // Suppressing finalization first keeps the finalizer from running again after an explicit
        // Dispose.
        GC.SuppressFinalize(this);
        Release();
    }

    ~LinkGuard()
    {
        Release();
    }

    private void Release()
    {
        Interlocked.Exchange(ref _link, null);
        // Exchange makes the release happen at most once, even when calls race; every later call
        // sees null and does nothing.
        Interlocked.Exchange(ref _semaphore, null)?.Release();
    }
}
