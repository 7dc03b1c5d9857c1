/*
 * Runs Bluetooth control and BLE queries over the connection manager's Link. Each public method
 * waits on the shared _semaphore, writes one command, reads and parses the reply, and releases the
 * semaphore in finally, so calls in this file never overlap on the link. The Bluetooth control
 * methods send a BluetoothControlCommand, read once under Timeout and turn the reply into
 * BluetoothControlInfo. The BLE methods build an advanced command through _commandFactory, read an
 * Ack that announces how many more packets follow, then read and parse that many packets into one
 * list. A TaskCanceledException becomes a failed Result, and any other exception reaches the
 * caller.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using SerialPortWrapper;
using FMB.Core.Communication.Commands.AdvancedCommands;
using FMB.Core.Communication.Commands.BluetoothControlCommands;
using FMB.Core.Communication.Interfaces;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Helpers;
using AdvancedCommandId = FMB.Core.Helpers.Enums.AdvancedCommand.CommandId;
using ResponseId = FMB.Core.Helpers.Enums.AdvancedCommand.ResponseId;
using AdvancedCommandClass = FMB.Core.Communication.Commands.AdvancedCommands.AdvancedCommand;

namespace FMB.Core.Communication.ConnectionManagers;

public sealed partial class ConnectionManager : IConnectionManager {
	/// <summary>
	/// Sends the enable-discoverable control command with the string argument "255", passed through
	/// unchanged. The other control methods down to ClearPairedByAddress use the same write, read
	/// and parse steps and differ only in the command value and argument.
	/// </summary>
	public async Task<Result<BluetoothControlInfo>> EnableDiscoverable(CancellationToken cancellationToken) {
		// Stays false until WaitAsync returns, so finally releases only a slot this call actually
		// acquired. Releasing after a cancelled wait would raise the semaphore count and let an
		// extra caller onto the link.
		var lockTaken = false;
		try {
			// The token also cancels the wait itself, so a caller queued behind a long operation
			// can give up before sending anything.
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;
			var command = BluetoothControlCommand.Create(BtScan.EnableDiscoverable, "255");

			// The read runs only if the write succeeded, and parsing runs only if the read
			// succeeded. ExecuteWithTimeout bounds the read by Timeout and also observes the
			// caller's token. ReadAsync gets a one-byte array holding 13. Each ToResult supplies
			// the error text for its stage, so a failure reports where it stopped.
			return await Link.WriteAsync(command, cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => Link.ReadAsync(token, new []{ (byte)13 }), Timeout, cancellationToken: cancellationToken)
					.ToResult("Failed to control bluetooth"))
				.OnSuccess(GetBluetoothControlInfo)
				.ToResult("Failed to get response")
				.ConfigureAwait(false);
		} catch (TaskCanceledException ex) {
			// Turns cancellation into an ordinary failure carrying the exception message, so
			// callers only have to check the Result.
			return Result.Fail<BluetoothControlInfo>(ex.Message);
		} finally {
			// Runs on every exit path, including early returns and exceptions not caught here.
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}
	
	/// <summary>
	/// Sends the start-scan command, which has no argument.
	/// </summary>
	public async Task<Result<BluetoothControlInfo>> StartScan(CancellationToken cancellationToken) {
		var lockTaken = false;
		try {
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;
			var command = BluetoothControlCommand.Create(BtScan.StartScan);

			return await Link.WriteAsync(command, cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => Link.ReadAsync(token, new []{ (byte)13 }), Timeout, cancellationToken: cancellationToken)
					.ToResult("Failed to control bluetooth"))
				.OnSuccess(GetBluetoothControlInfo)
				.ToResult("Failed to get response")
				.ConfigureAwait(false);
		} catch (TaskCanceledException ex) {
			return Result.Fail<BluetoothControlInfo>(ex.Message);
		} finally {
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}
	
	/// <summary>
	/// Sends the stop-scan command; the reply goes through the same GetBluetoothControlInfo
	/// parsing.
	/// </summary>
	public async Task<Result<BluetoothControlInfo>> StopScan(CancellationToken cancellationToken) {
		var lockTaken = false;
		try {
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;
			var command = BluetoothControlCommand.Create(BtScan.StopScan);

			return await Link.WriteAsync(command, cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => Link.ReadAsync(token, new []{ (byte)13 }), Timeout, cancellationToken: cancellationToken)
					.ToResult("Failed to control bluetooth"))
				.OnSuccess(GetBluetoothControlInfo)
				.ToResult("Failed to get response")
				.ConfigureAwait(false);
		} catch (TaskCanceledException ex) {
			return Result.Fail<BluetoothControlInfo>(ex.Message);
		} finally {
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}
	
	/// <summary>
	/// Asks for the current scan state without changing it.
	/// </summary>
	public async Task<Result<BluetoothControlInfo>> GetScanState(CancellationToken cancellationToken) {
		var lockTaken = false;
		try {
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;
			var command = BluetoothControlCommand.Create(BtScan.GetScanState);

			return await Link.WriteAsync(command, cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => Link.ReadAsync(token, new []{ (byte)13 }), Timeout, cancellationToken: cancellationToken)
					.ToResult("Failed to control bluetooth"))
				.OnSuccess(GetBluetoothControlInfo)
				.ToResult("Failed to get response")
				.ConfigureAwait(false);
		} catch (TaskCanceledException ex) {
			return Result.Fail<BluetoothControlInfo>(ex.Message);
		} finally {
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}
	 
	/// <summary>
	/// Sends a command from the BtCtrl group rather than BtScan; the reply is still parsed into
	/// BluetoothControlInfo.
	/// </summary>
	public async Task<Result<BluetoothControlInfo>> GetDiscoveredList(CancellationToken cancellationToken) {
		var lockTaken = false;
		try {
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;
			var command = BluetoothControlCommand.Create(BtCtrl.GetDiscovered);

			return await Link.WriteAsync(command, cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => Link.ReadAsync(token, new []{ (byte)13 }), Timeout, cancellationToken: cancellationToken)
					.ToResult("Failed to control bluetooth"))
				.OnSuccess(GetBluetoothControlInfo) 
				.ToResult("Failed to get response")
				.ConfigureAwait(false);
		} catch (TaskCanceledException ex) {
			return Result.Fail<BluetoothControlInfo>(ex.Message);
		} finally {
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}

	/// <summary>
	/// Asks for the paired-device list, parsed the same way as the discovered list.
	/// </summary>
	public async Task<Result<BluetoothControlInfo>> GetPairedList(CancellationToken cancellationToken) {
		var lockTaken = false;
		try {
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;
			var command = BluetoothControlCommand.Create(BtCtrl.GetPaired);

			return await Link.WriteAsync(command, cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => Link.ReadAsync(token, new []{ (byte)13 }), Timeout, cancellationToken: cancellationToken)
					.ToResult("Failed to control bluetooth"))
				.OnSuccess(GetBluetoothControlInfo) 
				.ToResult("Failed to get response")
				.ConfigureAwait(false);
		} catch (TaskCanceledException ex) {
			return Result.Fail<BluetoothControlInfo>(ex.Message);
		} finally {
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}
	
	/// <summary>
	/// The address string goes into the command as is; no format check happens here, so any
	/// validation must be done by the caller or by BluetoothControlCommand.Create.
	/// </summary>
	public async Task<Result<BluetoothControlInfo>> StartPairing(string address, CancellationToken cancellationToken) {
		var lockTaken = false;
		try {
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;
			var command = BluetoothControlCommand.Create(BtPair.StartPairingByAddress, address);

			return await Link.WriteAsync(command, cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => Link.ReadAsync(token, new []{ (byte)13 }), Timeout, cancellationToken: cancellationToken)
					.ToResult("Failed to control bluetooth"))
				.OnSuccess(GetBluetoothControlInfo)
				.ToResult("Failed to get response")
				.ConfigureAwait(false);
		} catch (TaskCanceledException ex) {
			return Result.Fail<BluetoothControlInfo>(ex.Message);
		} finally {
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}
	 
	/// <summary>
	/// Polls the pairing state, which lets a caller follow a pairing started by StartPairing.
	/// </summary>
	public async Task<Result<BluetoothControlInfo>> GetPairingStatus(CancellationToken cancellationToken) {
		var lockTaken = false;
		try {
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;
			var command = BluetoothControlCommand.Create(BtPair.GetPairingStatus);

			return await Link.WriteAsync(command, cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => Link.ReadAsync(token, new []{ (byte)13 }), Timeout, cancellationToken: cancellationToken)
					.ToResult("Failed to control bluetooth"))
				.OnSuccess(GetBluetoothControlInfo)
				.ToResult("Failed to get response")
				.ConfigureAwait(false);
		} catch (TaskCanceledException ex) {
			return Result.Fail<BluetoothControlInfo>(ex.Message);
		} finally {
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}
	
	/// <summary>
	/// Sends the pin text verbatim as the command argument.
	/// </summary>
	public async Task<Result<BluetoothControlInfo>> EnterPin(string pin, CancellationToken cancellationToken) {
		var lockTaken = false;
		try {
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;
			var command = BluetoothControlCommand.Create(BtPair.EnterPin, pin);

			return await Link.WriteAsync(command, cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => Link.ReadAsync(token, new []{ (byte)13 }), Timeout, cancellationToken: cancellationToken)
					.ToResult("Failed to control bluetooth"))
				.OnSuccess(GetBluetoothControlInfo)
				.ToResult("Failed to get response")
				.ConfigureAwait(false);
		} catch (TaskCanceledException ex) {
			return Result.Fail<BluetoothControlInfo>(ex.Message);
		} finally {
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}
	
	/// <summary>
	/// Sends a clear-all command with no argument.
	/// </summary>
	public async Task<Result<BluetoothControlInfo>> ClearAllPairedList(CancellationToken cancellationToken) {
		var lockTaken = false;
		try {
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;
			var command = BluetoothControlCommand.Create(BtCtrl.ClearAllPaired);

			return await Link.WriteAsync(command, cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => Link.ReadAsync(token, new []{ (byte)13 }), Timeout, cancellationToken: cancellationToken)
					.ToResult("Failed to control bluetooth"))
				.OnSuccess(GetBluetoothControlInfo) 
				.ToResult("Failed to get response")
				.ConfigureAwait(false);
		} catch (TaskCanceledException ex) {
			return Result.Fail<BluetoothControlInfo>(ex.Message);
		} finally {
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}
	
	/// <summary>
	/// Like ClearAllPairedList, but limited to one device; the address is passed through unchanged.
	/// </summary>
	public async Task<Result<BluetoothControlInfo>> ClearPairedByAddress(string address, CancellationToken cancellationToken) {
		var lockTaken = false;
		try {
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;
			var command = BluetoothControlCommand.Create(BtCtrl.ClearPairedByAddress, address);

			return await Link.WriteAsync(command, cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => Link.ReadAsync(token, new []{ (byte)13 }), Timeout, cancellationToken: cancellationToken)
					.ToResult("Failed to control bluetooth"))
				.OnSuccess(GetBluetoothControlInfo) 
				.ToResult("Failed to get response")
				.ConfigureAwait(false);
		} catch (TaskCanceledException ex) {
			return Result.Fail<BluetoothControlInfo>(ex.Message);
		} finally {
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}

	/// <summary>
	/// Unlike the control methods, this needs two reads: an Ack that gives a packet count, then one
	/// read per packet. The semaphore is held across the whole exchange, so no other command can
	/// slip in between the Ack and its packets.
	/// </summary>
	public async Task<Result<List<ResponseValue>>> DiscoverBleDevices(CancellationToken cancellationToken) {
		var lockTaken = false;
		try {
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;

			// The command carries _serialPortReadRecordsTimeout for its reads instead of the
			// Timeout used by the control methods.
			var command = _commandFactory.CreateCommand(AdvancedCommandId.BleDiscover, _serialPortReadRecordsTimeout)
				.ToResult("Invalid command");

			// Writes the command, reads a reply expected to be an Ack, and takes the announced
			// number of further responses from it. For example, an Ack announcing 3 makes the loop
			// below read three packets.
			var additionalResponsesCount = await Link.WriteAsync(command.Value, cancellationToken)
				.OnSuccess(() => AdvancedReadInternal(command.Value, ResponseId.Ack, cancellationToken))
				.OnSuccess(response => response.ToAdditionalResponsesCount(ResponseId.Ack))
				.ConfigureAwait(false);

			// A failed write, a missing or wrong Ack, or a bad count stops here with that error;
			// finally still releases the semaphore.
			if (additionalResponsesCount.IsFailure) {
				return Result.Fail<List<ResponseValue>>(additionalResponsesCount.Error);
			}

			_log.Debug($"Expected packets: {additionalResponsesCount.Value}");

			var responseValues = new List<ResponseValue>();
			// A count of 0 skips the loop and returns an empty list. If one packet's read fails,
			// its OnSuccess steps don't run, so it adds nothing and the loop goes on to the next
			// packet.
			for (var i = 0; i < additionalResponsesCount.Value; i++) { 
				await AdvancedReadInternal(command.Value, cancellationToken)
					.OnSuccess(ParseBleDevices)
					.OnSuccess(values => responseValues.AddRange(values))
					.ConfigureAwait(false);
			}

			// Succeeds with whatever was collected, even if some packets failed.
			return Result.Ok(responseValues);
		} catch (TaskCanceledException ex) {
			return Result.Fail<List<ResponseValue>>(ex.Message);
		} finally {
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}
	
	/// <summary>
	/// Follows the same Ack-then-packets exchange as DiscoverBleDevices, with the device address
	/// bytes built into the command.
	/// </summary>
	public async Task<Result<List<ResponseValue>>> GetBleServices(byte[] address, CancellationToken cancellationToken) {
		var lockTaken = false;
		try {
			await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lockTaken = true;

			var command = _commandFactory.CreateCommand(AdvancedCommandId.BleGetServices, address, _serialPortReadRecordsTimeout)
				.ToResult("Invalid command");

			var additionalResponsesCount = await Link.WriteAsync(command.Value, cancellationToken)
				.OnSuccess(() => AdvancedReadInternal(command.Value, ResponseId.Ack, cancellationToken))
				.OnSuccess(response => response.ToAdditionalResponsesCount(ResponseId.Ack))
				.ConfigureAwait(false);

			if (additionalResponsesCount.IsFailure) {
				return Result.Fail<List<ResponseValue>>(additionalResponsesCount.Error);
			}

			_log.Debug($"Expected packets: {additionalResponsesCount.Value}");

			var responseValues = new List<ResponseValue>();
			for (var i = 0; i < additionalResponsesCount.Value; i++) { 
				await AdvancedReadInternal(command.Value, cancellationToken)
					.OnSuccess(response => {
						// Each packet is parsed on its own and its values are appended in arrival
						// order, so the result concatenates every packet that was read
						// successfully.
						var values = new BleServicesParser(response).GetValue();
						responseValues.AddRange(values);
					})
					.ConfigureAwait(false);
			}

			return Result.Ok(responseValues);
		} catch (TaskCanceledException ex) {
			return Result.Fail<List<ResponseValue>>(ex.Message);
		} finally {
			if (lockTaken) {
				_semaphore.Release();
			}
		}
	}
}
