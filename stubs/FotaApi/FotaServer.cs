// Stand-in for the FOTA web service (a server that is not here): it lists the vehicles of its data
// folder and makes a vehicle's CAN configuration file for the device that asks, from that data.
using System.Net;
using System.Text;
using System.Text.Json;

namespace FotaApi;

/// <summary>
/// GET /vehicles answers {"Vehicles": [...]} from Vehicles/vehicles.json; GET
/// /vehicles/{id}/can-configuration?imei=..&amp;chipId=.. answers the vehicle's file Vehicles/{id}.can,
/// whose first line names the vehicle, followed by the vehicle id, IMEI and chip id it was made for,
/// in Base64 as a JSON string. An unknown vehicle or path is refused with 404 and a message.
/// </summary>
public sealed class FotaServer : IDisposable
{
    private readonly HttpListener _listener = new();

    public FotaServer(int port)
    {
        _listener.Prefixes.Add($"http://localhost:{port}/");
        _listener.Start();
        _ = Task.Run(ServeAsync);
    }

    private static string DataDirectory { get; } = Path.Combine(AppContext.BaseDirectory, "Vehicles");

    public void Dispose() => _listener.Close();

    private async Task ServeAsync()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception e) when (e is HttpListenerException or ObjectDisposedException)
            {
                return;
            }

            var (status, body) = Reply(context.Request);
            context.Response.StatusCode = status;
            context.Response.ContentType = status == 200 ? "application/json" : "text/plain";
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
            context.Response.Close();
        }
    }

    private static (int Status, string Body) Reply(HttpListenerRequest request)
    {
        var vehicles = JsonSerializer.Deserialize<List<Vehicle>>(File.ReadAllText(Path.Combine(DataDirectory, "vehicles.json")))!;
        return request.Url!.AbsolutePath.Trim('/').Split('/') switch
        {
            ["vehicles"] => (200, JsonSerializer.Serialize(new { Vehicles = vehicles })),
            ["vehicles", var id, "can-configuration"] when vehicles.Exists(v => v.Vehicle_id.ToString() == id) =>
                (200, JsonSerializer.Serialize(CanFile(id, request.QueryString["imei"], request.QueryString["chipId"]))),
            ["vehicles", var id, "can-configuration"] => (404, $"Vehicle {id} is not known"),
            _ => (404, $"{request.Url.AbsolutePath} is not served")
        };
    }

    private static string CanFile(string vehicleId, string? imei, string? chipId) => Convert.ToBase64String(
        [.. File.ReadAllBytes(Path.Combine(DataDirectory, $"{vehicleId}.can")), .. Encoding.ASCII.GetBytes($"vehicle={vehicleId}\nimei={imei}\nchip={chipId}\n")]);

    private sealed record Vehicle(int Vehicle_id, string Make, string VehicleCaption);
}
