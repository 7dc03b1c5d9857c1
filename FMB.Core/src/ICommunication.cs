/*
 * Full device contract: connecting, reading and storing configuration, firmware update, record
 * reading, reboot, file transfer, locks, dynamic commands and DTC and CAN actions, on top of all
 * inherited interfaces. IDeviceInfo already derives from the other five listed bases, so naming
 * them again adds no members. OnGetDeviceInfoFromPort is the only method declared here that takes
 * a port name and connection type. Every method but UpdateFirmware returns a Task of a Result;
 * UpdateFirmware yields a FirmwareUpdateResult.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Configuration.Generator.Shared.XmlModels;
using Configurator.Shared.Functional;
using FMB.Core.Communication;
using FMB.Core.Communication.Models;
using AdvancedCommand = FMB.Core.Helpers.Enums.AdvancedCommand;
using SerialPortWrapper;
using Jalterex.Firmware;

namespace FMB.Core;

public interface ICommunication : IDeviceInfo, ISecurity, IInternalStatus, IBluetoothDiscoverable, ICapture, IToggle
{
    Task<Result<DeviceInfo>> OnGetDeviceInfoFromPort(
        string port
        , ConnectionType connectionType
        , CancellationToken cancellationToken
    );

    /// <summary>
    /// ignoreInitialization defaults to false when omitted.
    /// </summary>
    Task<Result> OnConnectAsyncCommand(
        CancellationToken cancellationToken
        , bool ignoreInitialization = default
    );

    Task<Result> OnDisconnectAsyncCommand(CancellationToken cancellationToken);

    Task<Result<List<ResponseValue>>> OnReadConfigurationAsyncCommand(
        CancellationToken cancellationToken
    );

    Task<Result> OnStoreConfigurationAsyncCommand(
        Dictionary<int, object> trackItems
        , CancellationToken cancellationToken
    );

    /// <summary>
    /// The configuration arrives still wrapped in its Result, and global:: makes the Configuration
    /// type resolve from the root namespace.
    /// </summary>
    Task<Result> OnStoreConfigurationToFileAsyncCommand(
        Result<global::Configuration.Generator.Shared.XmlModels.Configuration> configurationResult
        , string filePath
        , CancellationToken cancellationToken
    );

    Task<Result> OnResetToDefaultAsyncCommand(CancellationToken token);

    Task<FirmwareUpdateResult> UpdateFirmware(
        FirmwareConfiguration configuration
        , CancellationToken cancellationToken
    );

    Task<Result> OnReadRecordsAsyncCommand(
        FileInfo fileInfo
        , CancellationToken cancellationToken
        , bool canDeleteRecords
    );

    Task<Result> OnRebootAsyncCommand(CancellationToken cancellationToken);

    Task<Result<ICollection<ulong>>> GetLoginIds(CancellationToken cancellationToken);

    Task<Result> DownloadFileFromDevice(
        string fileToSavePath
        , string fileInDevicePath
        , CancellationToken cancellationToken
    );

    Task<Result> UploadFileToDevice(
        string fileToUploadPath
        , string fileInDevicePath
        , CancellationToken cancellationToken
    );

    Task<Result<DeviceFileInfo>> RequestFileInfo(
        string fileInDevicePath
        , CancellationToken cancellationToken
    );

    /// <summary>
    /// AdvancedCommand here is the alias set in the usings, so CommandId is a type nested in
    /// FMB.Core.Helpers.Enums.AdvancedCommand.
    /// </summary>
    Task<Result> ExecuteLockCommand(
        TstLock tstLock
        , AdvancedCommand.CommandId commandId
        , CancellationToken cancellationToken
    );

    /// <summary>
    /// As with OnConnectAsyncCommand, the token comes before the other argument here.
    /// </summary>
    Task<Result<string>> OnExecuteDynamicCommand(
        CancellationToken cancellationToken
        , StatusTransferArgs args
    );

    Task<Result> OnEscapeTranspMode(CancellationToken cancellationToken);
    Task<Result> OnGetDtcData(CancellationToken cancellationToken);
    Task<Result> OnClearDtcData(CancellationToken cancellationToken);
    Task<Result> OnScanCanData(CancellationToken cancellationToken);
}
