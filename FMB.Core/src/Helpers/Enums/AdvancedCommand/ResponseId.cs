namespace FMB.Core.Helpers.Enums.AdvancedCommand;

/// <summary>
/// Ids of the advanced replies, two big-endian bytes: a command's id + 1, except the shared
/// acknowledgement and the file transfer frames. The upper-case names are other names of the same
/// replies.
/// </summary>
public enum ResponseId : ushort
{
    StatusData = 0x0002,
    ResetSentDataAck = 0x0004,
    ResetReceivedDataAck = 0x0006,
    ResetSentSmsAck = 0x0008,
    ResetReceivedSmsAck = 0x000A,
    FormatSdAck = 0x000C,
    LlsFuelIds = 0x0016,
    CheckTsmConnectionAck = 0x0018,
    DeviceInfoResponse = 0x001A,
    GnssInfoResponse = 0x001C,
    GsmInfoResponse = 0x001E,
    IoInfoResponse = 0x0020,
    ObdInfo = 0x0022,
    LvcanInfo = 0x0024,
    ScanBtBleDevicesResponse = 0x0026,
    ConnectToBtBleDevice = 0x0028,
    FileManagementRequestResponse = 0x002A,
    StartReadAcc = 0x002C,
    StopReadAcc = 0x002E,
    GetAccResult = 0x0030,
    ToggleDout = 0x0032,
    FileDataAckNack = 0x0034,
    DallasTemperatureIds = 0x0038,
    LoginListIds = 0x003A,
    FmsInfo = 0x003C,
    ManualCanInfo = 0x003E,
    TachographInfo = 0x0040,
    ExtendedStatusData = 0x0042,
    LvCanProgramNumbers = 0x0044,
    ConnectToLock = 0x0046,
    UpdateLockStatus = 0x0048,
    UnlockLock = 0x004A,
    LockPasswordChange = 0x004C,
    ResetSpecId = 0x004E,
    GetIccidBindStatus = 0x0050,
    BindIccid = 0x0052,
    UnlockIccid = 0x0054,
    GetSingleParameterDataAck = 0x0056,
    DtcResponse = 0x0058,
    ScanResponse = 0x005A,
    FileDownloadChunk = 0x005C,

    /// <summary>
    /// Shared acknowledgement; its payload counts the frames that follow.
    /// </summary>
    Ack = 0x00FF,

    ACC_UPLOAD_ACK = Ack,
    ACC_USER_DEFINED_DATA = FileManagementRequestResponse,
    FileDelete = FileManagementRequestResponse,
    LoginListIDs = LoginListIds,
    GetLVCANProgramNumbers = LvCanProgramNumbers
}
