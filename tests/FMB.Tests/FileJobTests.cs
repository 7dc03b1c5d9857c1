/*
 * Tests of file jobs run against the Tracker and Executor from DeviceJobTests, and against a local
 * FOTA server. Most tests first put files on the tracker with Tracker.Store, then connect, call
 * one or more jobs, and check result values or the exact error text each refusal produces. Two
 * tests use a bare ConnectionManager instead of Executor so they can look at the upload
 * announcement itself. The FOTA tests get a server and a client from StartFota, which must agree
 * on one port.
 */
using System.Net;
using System.Net.Sockets;
using Configuration.Generator.ServiceClients;
using FMB.Core.Communication.ConnectionManagers;
using FMB.Core.Helpers.Enums.FileManagement;
using FotaApi;
using SerialPortWrapper;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// File jobs: certificates, file info, delete, download, upload, and a vehicle's CAN file from the
/// FOTA web service stand-in. The program's download and upload loops send progress messages (WPF),
/// so those run here only as far as they go without one.
/// </summary>
public class FileJobTests : DeviceJobTests
{
    [Fact]
    public async Task CertificatesAreListedAndDeleted()
    {
        // Both files sit under /cert; the listing is expected to give them in the order stored,
        // the .crt as root certificate and the .key as device private key.
        Tracker.Store("/cert/root.crt", "root"u8.ToArray());
        Tracker.Store("/cert/client.key", "key"u8.ToArray());
        await ConnectAsync();

        var listed = await Executor.ListExistingCertificateFiles(None);
        var deleted = await Executor.DeleteFilesFromDevice(["/cert/client.key"], None);
        var left = await Executor.ListExistingCertificateFiles(None);
        // Deleting a path that is already gone is expected to fail with the tracker's return code
        // reported as incorrect, not to succeed quietly.
        var deletedAgain = await Executor.DeleteFilesFromDevice(["/cert/client.key"], None);

        Assert.Equal(new[] { ("/cert/root.crt", FileManagementRequestParameterDownloadValue.RootCertificate), ("/cert/client.key", FileManagementRequestParameterDownloadValue.DevicePrivateKey) },
            listed.Value.Select(x => (x.Path, x.Type)));
        Assert.True(deleted.IsSuccess);
        Assert.Equal(new[] { "/cert/root.crt" }, left.Value.Select(x => x.Path));
        Assert.Contains("Incorrect return code value", deletedAgain.Error);
    }

    /// <summary>
    /// Before the tracker's protocol version is known, no file-management request can be made.
    /// </summary>
    [Fact]
    public async Task FileRequestsThatCannotBeMadeFail()
    {
        var certificate = Path.ChangeExtension(Path.GetTempFileName(), ".crt");
        File.WriteAllText(certificate, "-----BEGIN CERTIFICATE-----\nMIIB\n-----END CERTIFICATE-----\n");
        // A manager built here and connected on Port has, as the summary says, no protocol version
        // yet, so all four requests below are refused.
        var manager = new ConnectionManager(Line, LogInListHandler);
        Assert.True((await manager.Connect(Port, None)).IsSuccess);

        var deleted = await manager.DeleteFilesFromDevice("/cert/client.key", None);
        var dumps = await manager.GetDumpFilesStructure(None);
        var certificateUpload = await manager.NotifyDeviceWithUploading(certificate, None);
        var upload = await manager.NotifyDeviceWithUploadingFile(certificate, "/sd/user.bin", None);

        // The delete reports the name "InvalidCommand", while the other three requests report the
        // text "Invalid command".
        Assert.Equal("InvalidCommand", deleted.Error);
        Assert.Equal(new[] { "Invalid command", "Invalid command", "Invalid command" }, new[] { dumps.Error, certificateUpload.Error, upload.Error });
    }

    [Fact]
    public async Task FileInfoGivesSizeAndWriteTime()
    {
        // The sizes 300 and 20 are read back, and the timestamp must equal the tracker's Written
        // time in Unix seconds.
        Tracker.Store("/sd/can/vehicle.bin", new byte[300]);
        Tracker.Store("/sd/can/extra.bin", new byte[20]);
        await ConnectAsync();

        var vehicle = await Executor.RequestFileInfo("/sd/can/vehicle.bin", None);
        var extra = await Executor.RequestFileInfo("/sd/can/extra.bin", None);
        var missing = await Executor.RequestFileInfo("/sd/can/none.bin", None);

        Assert.Equal((300, 20), (vehicle.Value.FileSize, extra.Value.FileSize));
        Assert.Equal(Tracker.Files["/sd/can/vehicle.bin"].Written.ToUnixTimeSeconds(), vehicle.Value.TimeStamp);
        // A path the tracker does not hold gives return code 3 in the error text.
        Assert.Contains("Unexpected return code: 3", missing.Error);
    }

    [Fact]
    public async Task TransfersTheTrackerRefusesFailBeforeAnyData()
    {
        var local = Path.GetTempFileName();
        File.WriteAllText(local, "-----BEGIN CERTIFICATE-----\nMIIB\n-----END CERTIFICATE-----\n");
        var certificate = Path.ChangeExtension(local, ".crt");
        // After the move, local names no file; it serves only as the download's destination, which
        // must not already be there.
        File.Move(local, certificate);
        // These stored files make the tracker refuse both uploads with "File already exists"
        // before any data is sent.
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

    /// <summary>
    /// An empty file has no chunks, so the download needs no progress message (WPF).
    /// </summary>
    [Fact]
    public async Task DownloadChecksTheFileAndSavesIt()
    {
        Tracker.Store("/sd/empty.log", []);
        // The logs folder does not exist yet, so reading the file afterwards shows that the
        // download creates the missing folder.
        var local = Path.Combine(Directory.CreateTempSubdirectory().FullName, "logs", "empty.log");
        await ConnectAsync();

        var downloaded = await Executor.DownloadFileFromDevice(local, "/sd/empty.log", None);

        Assert.True(downloaded.IsSuccess);
        Assert.Empty(File.ReadAllBytes(local));
    }

    /// <summary>
    /// The program splits the file into packets itself. The packets go with progress messages
    /// (WPF).
    /// </summary>
    [Fact]
    public async Task UploadIsAnnouncedInPackets()
    {
        var local = Path.GetTempFileName();
        File.WriteAllBytes(local, new byte[1100]);
        var manager = await ConnectManagerAsync();

        var announced = await manager.NotifyDeviceWithUploadingFile(local, "/sd/can/vehicle.bin", None);

        // 1100 bytes in 512-byte packets are 512 + 512 + 76, so three packets are announced.
        Assert.Equal((3u, (ushort)512), (announced.Value.ExpectedDataPackets, announced.Value.PayloadChunkSize));
    }

    [Fact]
    public async Task VehiclesAreListedAndTheChosenCanFileIsFetchedForTheTrackerAndAnnounced()
    {
        using var fota = StartFota(out var client);
        var vehicles = await client.GetVehiclesAsync(None);
        var info = await Executor.OnGetDeviceInfoFromPort(Port, ConnectionType.Serial, None);
        // Vehicles[1] is the second listed, the Passat; when the device info has no chip id, "16"
        // is sent, which the file then echoes as chip=16.
        var file = await client.GetCanConfigurationAsync(vehicles.Value.Vehicles[1].Vehicle_id, info.Value.Imei, info.Value.ChipId ?? "16", None);
        var local = Path.GetTempFileName();
        // The service returns the CAN file as Base64, decoded here before it is announced to the
        // tracker.
        File.WriteAllBytes(local, Convert.FromBase64String(file.Value));
        var manager = await ConnectManagerAsync();
        var announced = await manager.NotifyDeviceWithUploadingFile(local, "/sd/can/vehicle.bin", None);

        Assert.Equal(["Volkswagen Golf VII 2013-2020", "Volkswagen Passat B8 2014-2023", "Ford Transit 2014-2019"],
            vehicles.Value.Vehicles.Select(x => $"{x.Make} {x.VehicleCaption}"));
        var text = File.ReadAllText(local);
        Assert.StartsWith("Volkswagen/Passat B8/2014/2023\n", text);
        Assert.EndsWith("vehicle=1127\nimei=352093081234567\nchip=16\n", text);
        Assert.True(announced.IsSuccess);
    }

    [Fact]
    public async Task UnknownVehicleAndUnreachableFotaServiceAreFailures()
    {
        // The server is not in a using block so it can be disposed between requests; the request
        // after Dispose checks the unreachable case.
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
        // Binding to port 0 lets the system pick a free loopback port; the listener is stopped at
        // once so the server can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        client = new FotaClient($"http://localhost:{port}");
        return new FotaServer(port);
    }
}
