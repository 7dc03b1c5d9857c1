/*
 * Polls the current device's ICCID bind status every five seconds while enabled, driven by Run and
 * Stop messages received through Messenger. A Run installs a fresh CancellationTokenSource only
 * when none is set and then awaits the loop inside the handler. A Stop removes the source and
 * cancels it. Each pass stores the status on CurrentDevice and broadcasts it, and Running and
 * Stopped announcements bracket the loop.
 */
using Configurator.Shared.Functional;
using FMB.Core.Communication;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Device.CurrentDeviceUpdateService.EventArgs;
using FMB.Core.Device.CurrentDeviceUpdateService.Enums;
using FMB.Core.EventMessenger;
using FMB.Core.Conventions;
using FMB.Core.Helpers;
using FMB.Core.Helpers.Enums;
using NLog;

namespace FMB.Core.Device.CurrentDeviceUpdateService;

public class CurrentDeviceUpdateService
{
	private readonly CommandExecutor _commandExecutor;
	private readonly CurrentDevice _currentDevice;
	/// <summary>
	/// Held for the whole loop; TryWait does not block, so a second loop returns at once instead of
	/// running alongside the first.
	/// </summary>
	private readonly AsyncSemaphore _semaphore = new();
	protected readonly Logger Log;
	private CancellationTokenSource? _cancellationTokenSource;

	public CurrentDeviceUpdateService()
	{
		Type type = GetType();
		Log = LogManager.GetCurrentClassLogger();

		Messenger.Instance.Subscribe<CurrentDeviceUpdateServiceHandlingStateChangedEventArgs>(type, OnCurrentDeviceUpdateServiceStateChanged);

		_currentDevice = ResourceLocator.GetInstance<CurrentDevice>();
		_commandExecutor = ResourceLocator.GetInstance<CommandExecutor>();
	}

	private async void OnCurrentDeviceUpdateServiceStateChanged(CurrentDeviceUpdateServiceHandlingStateChangedEventArgs args)
	{
		CurrentDeviceUpdateServiceState state = args.State;
		if (state != CurrentDeviceUpdateServiceState.Stop)
		{
			if (state != CurrentDeviceUpdateServiceState.Run)
			{
				return;
			}

			CancellationTokenSource newCts = new();
			// The new source is installed only if the field is null; while a loop is active, a
			// repeated Run sees a non-null original and does nothing.
			CancellationTokenSource? originalCts = Interlocked.CompareExchange(ref _cancellationTokenSource, newCts, null);
			if (originalCts == null)
			{
				try
				{
					await InfiniteLoop(newCts.Token);
				}
				catch (Exception e)
				{
					Log.Error(e, "OnCurrentDeviceUpdateServiceStateChanged");
				}
				finally
				{
					// The field is cleared only if it still holds this run's source, so a loop
					// ending after a Stop and a new Run cannot remove the newer run's source.
					Interlocked.CompareExchange(ref _cancellationTokenSource, null, newCts);
				}
			}
		}
		else
		{
			// Exchange takes and clears the source in one step, so only one Stop cancels a given
			// run.
			var cts = Interlocked.Exchange(ref _cancellationTokenSource, null);
			if (cts != null)
			{
				await cts.CancelAsync();
			}
		}
	}

	private async Task InfiniteLoop(CancellationToken cancellationToken)
	{
		if (!_semaphore.TryWait())
		{
			Log.Warn("InfiniteLoop is already running.");
			return;
		}

		try
		{
			cancellationToken.ThrowIfCancellationRequested();

			OnStart();

			while (!cancellationToken.IsCancellationRequested)
			{
				cancellationToken.ThrowIfCancellationRequested();

				await UpdateIccidBindStatus(cancellationToken).ConfigureAwait(false);

				// Cancelling during the delay throws TaskCanceledException, which ends the loop
				// through the catch below.
				await Task.Delay(5000, cancellationToken).ConfigureAwait(false);
			}
		}
		catch (TaskCanceledException)
		{
			Log.Debug("ICCID binding check was canceled.");
		}
		finally
		{
			// The finally announces Stopped and releases the semaphore on every exit path,
			// including exceptions.
			OnStop();

			_semaphore.Release();

			Log.Debug("ICCID binding check was completed.");
		}
	}

	/// <summary>
	/// Virtual so a subclass can replace how the start is announced.
	/// </summary>
	protected virtual void OnStart()
	{
		Messenger.Instance.Send(new CurrentDeviceUpdateServiceCurrentStateChangedEventArgs(CurrentDeviceUpdateServiceCurrentState.Running));
	}

	protected virtual void OnStop()
	{
		Messenger.Instance.Send(new CurrentDeviceUpdateServiceCurrentStateChangedEventArgs(CurrentDeviceUpdateServiceCurrentState.Stopped));
	}

	private async Task UpdateIccidBindStatus(CancellationToken cancellationToken)
	{
		CurrentDevice currentDevice = _currentDevice;
		IccidBindStatus iccidBindingStateFromDevice = await GetIccidBindStatus(cancellationToken);
		currentDevice.IccidBindStatus = iccidBindingStateFromDevice;

		Messenger.Instance.Send(new IccidStatusChangedEventArgs(_currentDevice.IccidBindStatus));
	}

	private async Task<IccidBindStatus> GetIccidBindStatus(CancellationToken cancellationToken)
	{
		// Without device support no command is sent; this path and both failure paths below return
		// Reading, so listeners get Reading rather than an error.
		if (!_currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.IccidBindingSupported))
		{
			return IccidBindStatus.Reading;
		}

		Result<AdvancedResponse> iccidBindStatusReadResult = await _commandExecutor.GetIccidBindStatus(cancellationToken);

		if (iccidBindStatusReadResult.IsFailure)
		{
			Log.Error("Failed to retrieve ICCID bind status");
			return IccidBindStatus.Reading;
		}

		Result<IccidBindStatus> iccidBindStatusResult = IccidBindStatusResponseParser.GetValue(iccidBindStatusReadResult.Value);

		if (iccidBindStatusResult.IsFailure)
		{
			Log.Error($"Failed to parse ICCID bind status: {iccidBindStatusResult.Error}");
			return IccidBindStatus.Reading;
		}

		return iccidBindStatusResult.Value;
	}
}
