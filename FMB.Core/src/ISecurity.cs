/*
 * Access and credential operations: keyword status and changes, device unlocking, SIM PIN
 * operations, certificate file management and ICCID binding. Keyword calls return KeywordInfo, SIM
 * PIN calls return SimOperationInfo, and ICCID calls return an AdvancedResponse.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using FMB.Core.Communication;
using FMB.Core.Communication.Models.FileManagement;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Conventions;

namespace FMB.Core;

public interface ISecurity
{
    Task<Result<KeywordInfo>> GetKeywordStatus(CancellationToken cancellationToken);

    /// <summary>
    /// This overload names a port explicitly and takes a disableLog flag.
    /// </summary>
    Task<Result<KeywordInfo>> GetKeywordStatus(
        string port
        , bool disableLog
        , CancellationToken cancellationToken
    );

    Task<Result<KeywordInfo>> EnterKeyword(
        string keyword
        , CancellationToken cancellationToken
    );

    /// <summary>
    /// OnGetUnlockCode also takes a port name, unlike UnlockDevice, which takes only the code.
    /// </summary>
    Task<Result<string>> OnGetUnlockCode(string port, CancellationToken cancellationToken);

    Task<Result<KeywordInfo>> UnlockDevice(
        string code
        , CancellationToken token
    );

    Task<Result<KeywordInfo>> ChangeKeyword(
        string changeOldKeyword
        , string changeNewKeyword
        , CancellationToken cancellationToken
    );

    Task<Result<KeywordInfo>> RemoveKeyword(
        CancellationToken cancellationToken
    );

    /// <summary>
    /// The keyword is passed twice, as text and its repeat, unlike ChangeKeyword's old and new
    /// pair.
    /// </summary>
    Task<Result<KeywordInfo>> SetKeyword(
        string setKeywordText
        , string setKeywordTextRepeat
        , CancellationToken cancellationToken
    );

    /// <summary>
    /// One method serves every SIM PIN action, chosen by SimPinOperationCode, with the current and
    /// new PIN alongside.
    /// </summary>
    Task<Result<SimOperationInfo>> OnSimPinOperationAsyncCommand(
        SimPinOperationCode operationCode
        , string currentPin
        , string newPin
        , CancellationToken cancellationToken
    );

    /// <summary>
    /// Certificates are listed as CertificateInDeviceInfo, uploaded from local paths, downloaded to
    /// one save path, and deleted by device path.
    /// </summary>
    Task<Result<List<CertificateInDeviceInfo>>> ListExistingCertificateFiles(
        CancellationToken cancellationToken
    );

    Task<Result> UploadCertificateFilesToDevice(
        string[] paths
        , CancellationToken cancellationToken
    );

    Task<Result> DownloadCertificateFilesFromDevice(
        List<string> certificateFilesPaths
        , string fileSavePath
        , CancellationToken cancellationToken
    );

    Task<Result> DeleteFilesFromDevice(
        IEnumerable<string> paths
        , CancellationToken cancellationToken
    );

    Task<Result<AdvancedResponse>> GetIccidBindStatus(CancellationToken cancellationToken);

    Task<Result<AdvancedResponse>> BindIccid(
        string activationCode
        , CancellationToken cancellationToken
    );

    Task<Result<AdvancedResponse>> UnlockIccid(
        string activationCode
        , CancellationToken cancellationToken
    );
}
