// Client of the FOTA web service: the vehicles it holds CAN configurations for, and one vehicle's
// CAN configuration file made for a device. The service's address is the FotaApi setting.
using System.Net.Http.Json;
using System.Text.Json;
using Configuration.Generator.Models.Fota;
using Configurator.Shared.Functional;

namespace Configuration.Generator.ServiceClients;

public class FotaClient
{
    private readonly HttpClient _httpClient;

    public FotaClient(string address)
    {
        _httpClient = new HttpClient { BaseAddress = new Uri(address.TrimEnd('/') + "/") };
    }

    /// <summary>
    /// GET vehicles, answered with {"Vehicles": [...]}.
    /// </summary>
    public Task<Result<VehicleList>> GetVehiclesAsync(CancellationToken cancellationToken) =>
        GetAsync<VehicleList>("vehicles", cancellationToken);

    /// <summary>
    /// GET vehicles/{id}/can-configuration?imei=..&amp;chipId=.., answered with the file in Base64
    /// as a JSON string, which is the value on success.
    /// </summary>
    public Task<Result<string>> GetCanConfigurationAsync(int vehicleId, string imei, string chipId,
        CancellationToken cancellationToken) =>
        GetAsync<string>($"vehicles/{vehicleId}/can-configuration?imei={Uri.EscapeDataString(imei)}&chipId={Uri.EscapeDataString(chipId)}",
            cancellationToken);

    /// <summary>
    /// A refused request, an unreachable service or a reply that is not the expected JSON is a
    /// failure; cancellation and timeout are left to the caller.
    /// </summary>
    private async Task<Result<T>> GetAsync<T>(string path, CancellationToken cancellationToken)
    {
        try
        {
            using var response = await _httpClient.GetAsync(path, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                var message = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                return Result.Fail<T>($"The FOTA web service refused the request ({(int)response.StatusCode}): {message}");
            }

            return Result.Ok(await response.Content.ReadFromJsonAsync<T>(cancellationToken).ConfigureAwait(false));
        }
        catch (HttpRequestException e)
        {
            return Result.Fail<T>($"The FOTA web service is not reachable: {e.Message}");
        }
        catch (JsonException e)
        {
            return Result.Fail<T>($"The FOTA web service's reply cannot be read: {e.Message}");
        }
    }
}
