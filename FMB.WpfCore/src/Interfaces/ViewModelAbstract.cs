/*
 * Base view model that ties the view lifecycle to an optional long-running scan: OnChangedInit
 * runs OnInit and, if HaveInfiniteTask is true, starts InfiniteScan with its own token, and
 * OnChangeCleanup cancels that token and runs OnCleanup.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Configuration.Generator.Shared.XmlModels;

using NLog;

using WPF.Base;

namespace FMB.WpfCore.Interfaces;

public abstract class ViewModelAbstract<TModel> : ViewModel
    where TModel : ModelAbstract
{
    private readonly Logger _log;

    private CancellationTokenSource? _cancellationTokenSource;

    protected ViewModelAbstract()
    {
        _log = LogManager.GetCurrentClassLogger();
    }

    public abstract TModel Model { get; set; }

    public virtual bool HaveInfiniteTask => false;

    public virtual Task InfiniteScan(CancellationToken cancellationToken)
    {
        return Task.FromResult(0);
    }

    public virtual void OnInit()
    {
    }

    public virtual void OnCleanup()
    {
    }

    /// <summary>
    /// Invoke OnInit() and start InfiniteScan once if HaveInfiniteTask is set
    /// </summary>
    public override async void OnChangedInit()
    {
        OnInit();

        if (!HaveInfiniteTask || _cancellationTokenSource is not null)
        {
            return;
        }

        var cts = new CancellationTokenSource();

        // The earlier null check is only a quick path; this swap decides which of two concurrent
        // callers starts the scan, and the other returns.
        if (Interlocked.CompareExchange(ref _cancellationTokenSource, cts, null) is not null)
        {
            // Only the first thread ever does the initialization.
            return;
        }

        try
        {
            // Being async void, the method has no caller to receive faults, so every exception
            // from the scan is logged here, cancellation included.
            await InfiniteScan(cts.Token);
        }
        catch (OperationCanceledException)
        {
            _log.Error(GetType().Name + ".InfiniteScan.OperationCanceledException");
        }
        catch (Exception e)
        {
            _log.Error(e, GetType().Name + ".InfiniteScan");
        }
    }

    /// <summary>
    /// Cancel InfiniteScan if it was set before and invoke OnCleanup()
    /// </summary>
    public override void OnChangeCleanup()
    {
        // Clearing the field before cancelling lets the next OnChangedInit start a new scan,
        // possibly while the old one is still winding down.
        Interlocked.Exchange(ref _cancellationTokenSource, null)?.Cancel();
        OnCleanup();
    }
}

public abstract class ConfigurableViewModelAbstract<TConfiguration, TModel> : ViewModelAbstract<TModel>
    where TConfiguration : ViewConfigurationBase
    where TModel : ConfigurableModelAbstract;
