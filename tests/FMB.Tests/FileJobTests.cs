using System.Net;
using System.Net.Sockets;
using System.Text;
using Configuration.Generator.ServiceClients;
using FMB.Core.Communication.Commands.AdvancedCommands;
using FMB.Core.Communication.Models.FileManagement;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Helpers.Enums.AdvancedCommand;
using FMB.Core.Helpers.Enums.FileManagement;
using FotaApi;
using SerialPortWrapper;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// File jobs: certificates, file info, delete, the download and upload frames, and a vehicle's CAN
/// file from the FOTA web service stand-in. The program's download and upload loops send progress
/// messages (WPF), so their packets are sent here with the program's command factory and read with
/// its parsers.
/// </summary>
public class FileJobTests : DeviceJobTests
{
    private readonly CommandFactory _factory = new();

    public FileJobTests() => _factory.UpdateProtocolVersion(new Version(0, 1));

    [Fact]
    public async Task CertificatesAreListedAndDeleted()
    {
        Tracker.Store("/cert/root.crt", "root"u8.ToArray());
        Tracker.Store("/cert/client.key", "key"u8.ToArray());
        await ConnectAsync();

        var listed = await Executor.ListExistingCertificateFiles(None);
        var deleted = await Executor.DeleteFilesFromDevice(["/cert/client.key"], None);
        var left = await Executor.ListExistingCertificateFiles(None);

        Assert.Equal(new[] { ("/cert/root.crt", FileManagementRequestParameterDownloadValue.RootCertificate), ("/cert/client.key", FileManagementRequestParameterDownloadValue.DevicePrivateKey) },
            listed.Value.Select(x => (x.Path, x.Type)));
        Assert.True(deleted.IsSuccess);
        Assert.Equal(new[] { "/cert/root.crt" }, left.Value.Select(x => x.Path));
    }

    [Fact]
    public async Task FileInfoGivesSizeAndWriteTime()
    {
        Tracker.Store("/sd/can/vehicle.bin", new byte[300]);
        Tracker.Store("/sd/can/extra.bin", new byte[20]);
        await ConnectAsync();

        var vehicle = await Executor.RequestFileInfo("/sd/can/vehicle.bin", None);
        var extra = await Executor.RequestFileInfo("/sd/can/extra.bin", None);
        var missing = await Executor.RequestFileInfo("/sd/can/none.bin", None);

        Assert.Equal((300, 20), (vehicle.Value.FileSize, extra.Value.FileSize));
        Assert.Equal(Tracker.Files["/sd/can/vehicle.bin"].Written.ToUnixTimeSeconds(), vehicle.Value.TimeStamp);
        Assert.Contains("Unexpected return code: 3", missing.Error);
    }

    [Fact]
    public async Task TransfersTheTrackerRefusesFailBeforeAnyData()
    {
        var local = Path.GetTempFileName();
        File.WriteAllText(local, "-----BEGIN CERTIFICATE-----\nMIIB\n-----END CERTIFICATE-----\n");
        var certificate = Path.ChangeExtension(local, ".crt");
        File.Move(local, certificate);
        Tracker.Store("/cert/root.crt", [1]);
        Tracker.Store("/sd/can/vehicle.bin", [1]);
        await ConnectAsync();

        var upload = await Executor.UploadFileToDevice(certificate, "/sd/can/vehicle.bin", None);
        var certificateUpload = await Executor.UploadCertificateFilesToDevice([certificate], None);
        var download = await Executor.DownloadFileFromDevice(local, "/sd/none.bin", None);

        Assert.Contains("File already exists", upload.Error);
        Assert.Contains("File already exists", certificateUpload.Error);
        Assert.Equal("File was not found", download.Error);
    }

    [Fact]
    public async Task DownloadSendsChunksAgainOnRequestUntilAcknowledged()
    {
        var content = Enumerable.Range(0, 600).Select(x => (byte)x).ToArray();
        Tracker.Store("/sd/log.bin", content);
        var manager = await ConnectManagerAsync();

        await Send(CommandId.FileManagement, new FileManagement(FileManagementCommand.DownloadFile,
            new FileManagementParameter(FileManagementRequestParameter.RequestingPath, FileManagementParameterValue<string>.Create("/sd/log.bin"))).ToBytes());
        var item = new FileDownloadAckParser(await ReadFrame()).GetValue().Value;
        for (var i = 0; i < item.ExpectedChunkCount; i++)
        {
            var chunk = new FileDownloadChunkParser(await ReadFrame()).GetValue().Value;
            if (i != 1)
            {
                item.AddChunk(chunk);
            }
        }

        var missing = item.MissingChunks.ToList();
        item.AddChunk((await manager.CaptureDump(missing[0], None)).Value);
        var acknowledged = await manager.SendDownloadCompletedAck(item.GetFile().IsSuccess, None);

        Assert.Equal((3u, 1), (item.ExpectedChunkCount, missing.Single()));
        Assert.Equal(content, item.GetFile().Value);
        Assert.True(acknowledged.IsSuccess);
        Assert.False(Tracker.DownloadInProgress);
    }

    [Fact]
    public async Task UploadIsAnnouncedSentInPacketsAndStored()
    {
        var local = Path.GetTempFileName();
        var content = Enumerable.Range(0, 1100).Select(x => (byte)(x * 7)).ToArray();
        File.WriteAllBytes(local, content);
        var manager = await ConnectManagerAsync();

        var announced = await manager.NotifyDeviceWithUploadingFile(local, "/sd/can/vehicle.bin", None);
        var packets = content.Chunk(announced.Value.PayloadChunkSize).ToList();
        await SendPacket(1, packets[0], acknowledged: false);
        var lost = await SendPacket(3, packets[2]);
        await SendPacket(2, packets[1], acknowledged: false);
        var resent = await SendPacket(3, packets[2]);
        var info = await manager.RequestFileInfo("/sd/can/vehicle.bin", None);

        Assert.Equal((3u, (byte)2), (announced.Value.ExpectedDataPackets, announced.Value.NumberOfPacketsBeforeAck));
        Assert.Equal(new byte[] { 1, 0, 0, 0, 2 }, lost!.Payload);
        Assert.Equal(new byte[] { 0, 0, 0, 0, 3 }, resent!.Payload);
        Assert.Equal(content, Tracker.Files["/sd/can/vehicle.bin"].Data);
        Assert.Equal(1100, info.Value.FileSize);
    }

    [Fact]
    public async Task VehiclesAreListedAndTheChosenCanFileIsFetchedForTheTrackerAndUploaded()
    {
        using var fota = StartFota(out var client);
        var vehicles = await client.GetVehiclesAsync(None);
        var info = await Executor.OnGetDeviceInfoFromPort(Port, ConnectionType.Serial, None);
        var file = await client.GetCanConfigurationAsync(vehicles.Value.Vehicles[1].Vehicle_id, info.Value.Imei, info.Value.ChipId ?? "16", None);
        var local = Path.GetTempFileName();
        File.WriteAllBytes(local, Convert.FromBase64String(file.Value));
        var manager = await ConnectManagerAsync();
        var announced = await manager.NotifyDeviceWithUploadingFile(local, "/sd/can/vehicle.bin", None);
        await SendPacket(1, File.ReadAllBytes(local));

        Assert.Equal(["Volkswagen Golf VII 2013-2020", "Volkswagen Passat B8 2014-2023", "Ford Transit 2014-2019"],
            vehicles.Value.Vehicles.Select(x => $"{x.Make} {x.VehicleCaption}"));
        Assert.Equal(1u, announced.Value.ExpectedDataPackets);
        Assert.EndsWith("vehicle=1127\nimei=352093081234567\nchip=16\n", Encoding.ASCII.GetString(Tracker.Files["/sd/can/vehicle.bin"].Data));
    }

    [Fact]
    public async Task UnknownVehicleAndUnreachableFotaServiceAreFailures()
    {
        var fota = StartFota(out var client);
        var unknown = await client.GetCanConfigurationAsync(1, "352093081234567", "16", None);
        fota.Dispose();
        var down = await client.GetVehiclesAsync(None);

        Assert.Equal("The FOTA web service refused the request (404): Vehicle 1 is not known", unknown.Error);
        Assert.StartsWith("The FOTA web service is not reachable", down.Error);
    }

    /// <summary>
    /// The FOTA web service stand-in on a free local port, and the program's client for it.
    /// </summary>
    private static FotaServer StartFota(out FotaClient client)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        client = new FotaClient($"http://localhost:{port}");
        return new FotaServer(port);
    }

    private Task Send(CommandId commandId, byte[] payload) => Tracker.WriteAsync(_factory.CreateCommand(commandId, payload).Value, None);

    /// <summary>
    /// An upload packet as the program numbers it, and the acknowledgement it waits for.
    /// </summary>
    private async Task<AdvancedResponse?> SendPacket(int number, byte[] data, bool acknowledged = true)
    {
        await Send(number == 1 ? CommandId.FileDataStart : CommandId.FileData, [.. EndianBitConverter.GetBytes(number), .. data]);
        return acknowledged ? await ReadFrame() : null;
    }

    private async Task<AdvancedResponse> ReadFrame()
    {
        var header = (await Tracker.ReadAsync(None, 12)).Value.Bytes;
        var rest = (await Tracker.ReadAsync(None, EndianBitConverter.ToUInt16(header, 10) + 2)).Value.Bytes;
        return new AdvancedResponse([.. header, .. rest]);
    }
}
