/*
 * Status queries and resets: four resets for received and sent SMS and data, the internal,
 * extended, IO, OBD and LVCAN status reads, microSD formatting, sensor ID reads and a TSM
 * connection check. The list reads return ResponseValue collections, while a single parameter
 * comes back as an AdvancedResponse.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using FMB.Core.Communication;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Conventions;
using FMB.Core.Helpers.Enums;
using SerialPortWrapper;

namespace FMB.Core;

public interface IInternalStatus
{
    Task<Result> OnResetReceivedSms(
        CancellationToken cancellationToken
    );

    Task<Result> OnResetSentSms(
        CancellationToken cancellationToken
    );

    Task<Result> OnResetReceivedData(
        CancellationToken cancellationToken
    );

    Task<Result> OnResetSentData(
        CancellationToken cancellationToken
    );

    Task<Result<List<ResponseValue>>> OnGetInternalStatus(CancellationToken cancellationToken);

    /// <summary>
    /// The extended read fetches one ExtendedStatusDataGroups group per call.
    /// </summary>
    Task<Result<List<ResponseValue>>> OnGetExtendedStatusGroup(ExtendedStatusDataGroups extendedStatusDataGroup,
        CancellationToken cancellationToken);

    Task<Result<List<ResponseValue>>> OnGetIoStatus(CancellationToken cancellationToken);

    Task<Result<List<ResponseValue>>> OnGetObdStatus(CancellationToken cancellationToken);

    Task<Result<List<ResponseValue>>> OnGetLvcanStatus(CancellationToken cancellationToken);

    Task<Result<List<ushort>>> OnGetLvCanProgramNumbers(CancellationToken cancellationToken);

    Task<Result> OnFormatMicroSd(CancellationToken cancellationToken);

    /// <summary>
    /// Sensor IDs for the given SensorType arrive as raw bytes, and the caller decodes them.
    /// </summary>
    Task<Result<byte[]>> GetSenorsIds(
        SensorType sensorType
        , CancellationToken cancellationToken
    );

    Task<Result> OnCheckTsmConnection(CancellationToken cancellationToken);

    Task<Result<AdvancedResponse>> GetSingleParameterDataAsync(
        DeviceStatusParameterId parameterId
        , CancellationToken cancellationToken
    );
}
