namespace FMB.Core.Helpers;

/// <summary>
/// A lock that can be awaited and is held by one caller at a time. Releasing a lock that is not
/// held does nothing.
/// </summary>
public sealed class AsyncSemaphore
{
    private readonly SemaphoreSlim _semaphore = new(1, 1);

    public bool TryWait() => _semaphore.Wait(0);

    public Task WaitAsync(CancellationToken cancellationToken) => _semaphore.WaitAsync(cancellationToken);

    public void Release()
    {
        lock (_semaphore)
        {
            if (_semaphore.CurrentCount == 0)
            {
                _semaphore.Release();
            }
        }
    }
}
