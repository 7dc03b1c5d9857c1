namespace FMB.Core.Conventions;

/// <summary>
/// Features of the device's status protocol, one bit each, as reported by the "Status Transfer
/// Protocol Features" parameter (0x310).
/// </summary>
[Flags]
public enum StatusProtocolFeatures : long
{
    None = 0,
    StatusData = 1L << 0,
    StatusExt = 1L << 1,
    StatusProtocol10Commands = 1L << 2,
    CheckTsmConnectionEnabled = 1L << 3,
    BleScanEnabled = 1L << 4,
    Maintenance = 1L << 5,
    Mqtt = 1L << 6,
    DallasTemperatureSensors = 1L << 7,
    LogInList = 1L << 8,
    FmsCommands = 1L << 9,
    ExtendedStatusData = 1L << 10,
    CanAutoScanEnabled = 1L << 11,
    Tst100LockFunctionality = 1L << 12,
    ResetSpecId = 1L << 13,
    IccidBindingSupported = 1L << 14,
    DTCsupported = 1L << 15,
    DtcStatus = 1L << 16,
    FileInfoRequestByPath = 1L << 17,
    FileOperationProtocol = 1L << 18,
    FileTransferViaChannel = 1L << 19,
    FileTransferViaStorage = 1L << 20,
    OemState = 1L << 21,
    SupportFmt120ExtendedData = 1L << 22
}
