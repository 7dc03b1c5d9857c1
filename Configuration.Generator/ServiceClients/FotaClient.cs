// Stand-in for the FOTA web service client: the service is a server that is not available here,
// so every call answers with a "not available" failure.
using Configuration.Generator.Models.Fota;
using Configurator.Shared.Functional;

namespace Configuration.Generator.ServiceClients;

public class FotaClient
{
    private const string NotAvailable = "The FOTA web service is not available.";

    public Task<Result<VehicleList>> GetVehiclesAsync(CancellationToken cancellationToken) =>
        Task.FromResult(Result.Fail<VehicleList>(NotAvailable));

    /// <summary>
    /// On success the value would be the CAN configuration file in Base64.
    /// </summary>
    public Task<Result<string>> GetCanConfigurationAsync(int vehicleId, string imei, string chipId,
        CancellationToken cancellationToken) =>
        Task.FromResult(Result.Fail<string>(NotAvailable));
}
