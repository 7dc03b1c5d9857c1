// Stand-in for an FMB GPS tracker: its files (certificates, dumps, vehicle files), which it lists,
// describes, serves in chunks, accepts by upload and removes.
using System.Text;
using FMB.Core.Communication;
using FMB.Core.Helpers.Enums.AdvancedCommand;
using FMB.Core.Helpers.Enums.FileManagement;
using SerialPortWrapper;

namespace FmbDevice;

public partial class FmbTracker
{
    private const byte Found = 0, GeneralError = 1, AlreadyExists = 2, NotFound = 3, WrongParameters = 5, NoSpace = 6;
    private const byte UploadAnswer = 1, DownloadAnswer = 2, InfoAnswer = 4, DeleteAnswer = 0;
    private const byte ResendChunk = 2;
    private byte[]? _download;
    private Upload? _upload;

    /// <summary>
    /// A file's content and when it was written.
    /// </summary>
    public sealed record StoredFile(byte[] Data, DateTimeOffset Written);

    /// <summary>
    /// Every file the tracker keeps, by path; files under /sd/ are on the SD card.
    /// </summary>
    public SortedDictionary<string, StoredFile> Files { get; } = new(StringComparer.Ordinal);

    /// <summary>
    /// Bytes the internal flash holds for files off the SD card.
    /// </summary>
    private int FlashSize { get; } = 512 * 1024;

    /// <summary>
    /// Where each kind of TLS certificate file is kept (1 root certificate, 2 device certificate,
    /// 3 private key).
    /// </summary>
    private Dictionary<byte, string> CertificatePaths { get; } = new()
    {
        { 1, "/cert/root.crt" }, { 2, "/cert/client.pem" }, { 3, "/cert/client.key" }
    };

    /// <summary>
    /// The folder whose files make up a crash dump.
    /// </summary>
    private string DumpDirectory { get; } = "/sys/dump";

    /// <summary>
    /// Bytes in one download chunk, and upload packets the tracker takes before it acknowledges.
    /// </summary>
    private ushort DownloadChunkSize { get; } = 256;

    private byte UploadPacketsBeforeAck { get; } = 2;

    private IEnumerable<KeyValuePair<string, StoredFile>> SdFiles => Files.Where(x => x.Key.StartsWith("/sd/", StringComparison.Ordinal));

    public void Store(string path, byte[] data) => Files[path] = new StoredFile(data, DateTimeOffset.UtcNow);

    /// <summary>
    /// A file management request: a command byte and typed parameters.
    /// </summary>
    private IEnumerable<Reply> ManageFile(byte[] request)
    {
        var parameters = RequestParameters(request);
        var path = parameters.TryGetValue(FileManagementRequestParameter.RequestingPath, out var text) ? Encoding.ASCII.GetString(text) : null;
        var size = parameters.TryGetValue(FileManagementRequestParameter.FileSize, out var sizeBytes) ? EndianBitConverter.ToInt32(sizeBytes, 0) : -1;
        var certificate = parameters.TryGetValue(FileManagementRequestParameter.Upload, out var kind)
            || parameters.TryGetValue(FileManagementRequestParameter.Download, out kind) ? CertificatePaths.GetValueOrDefault(kind[0]) : null;
        return (FileManagementCommand)request[0] switch
        {
            FileManagementCommand.DownloadFile when path is null => DumpListing(),
            FileManagementCommand.DownloadFile => StartDownload(path),
            FileManagementCommand.UploadFile => [StartUpload(path ?? certificate, size)],
            FileManagementCommand.RemoveFile => [FileReply(DeleteAnswer, Files.Remove(path ?? "") ? Found : NotFound)],
            FileManagementCommand.FileInfo when path is null => [CertificateLocation(certificate)],
            FileManagementCommand.FileInfo => [FileInformation(path)],
            _ => []
        };
    }

    private static Dictionary<FileManagementRequestParameter, byte[]> RequestParameters(byte[] request)
    {
        var parameters = new Dictionary<FileManagementRequestParameter, byte[]>();
        for (var offset = 1; offset + 3 <= request.Length;)
        {
            var id = (FileManagementRequestParameter)EndianBitConverter.ToInt16(request, offset);
            var type = request[offset + 2];
            offset += 3;
            var length = type switch { 0x00 => 1, 0x04 => 4, 0x10 => request[offset++], _ => request.Length - offset };
            parameters[id] = request[offset..Math.Min(offset + length, request.Length)];
            offset += length;
        }

        return parameters;
    }

    /// <summary>
    /// A reply of id, length, value fields: the answer type, the return code and any others.
    /// </summary>
    private static Reply FileReply(byte answer, byte returnCode, params byte[][] fields) =>
        Answer(CommandId.FileManagementRequest, [.. Field(1, answer), .. Field(2, returnCode), .. fields.SelectMany(x => x)]);

    private static byte[] Field(ushort id, params byte[] value) => [.. EndianBitConverter.GetBytes(id), (byte)value.Length, .. value];

    /// <summary>
    /// A file's size (id 7) and when it was written, in Unix seconds (id 12).
    /// </summary>
    private Reply FileInformation(string path) =>
        Files.TryGetValue(path, out var file)
            ? FileReply(InfoAnswer, Found, Field(7, EndianBitConverter.GetBytes(file.Data.Length)), Field(12, EndianBitConverter.GetBytes((int)file.Written.ToUnixTimeSeconds())))
            : FileReply(InfoAnswer, NotFound);

    /// <summary>
    /// A return code, then the certificate's path when it is there.
    /// </summary>
    private Reply CertificateLocation(string? path) =>
        path != null && Files.ContainsKey(path)
            ? Answer(CommandId.FileManagementRequest, [Found, .. Text((StatusId)FileManagementRequestParameter.RequestingPath, path)])
            : Answer(CommandId.FileManagementRequest, NotFound);

    /// <summary>
    /// An acknowledgement with the frame count, then the dump folder and its files, two names to
    /// a frame.
    /// </summary>
    private IEnumerable<Reply> DumpListing()
    {
        var names = Files.Keys.Where(x => Path.GetDirectoryName(x) == DumpDirectory).Select(Path.GetFileName).ToList();
        var frames = names.Chunk(2).DefaultIfEmpty([]).ToList();
        yield return Acknowledge(frames.Count);
        for (var i = 0; i < frames.Count; i++)
        {
            yield return Answer(CommandId.FileManagementRequest,
                [Found, .. i == 0 ? Text((StatusId)1, DumpDirectory) : [], .. frames[i].SelectMany(x => Text((StatusId)2, x!))]);
        }
    }

    /// <summary>
    /// The file's chunk count, chunk size, CRC and last chunk's size, then every chunk as its
    /// offset and data. The file stays ready for chunks asked again until the program acknowledges.
    /// </summary>
    private IEnumerable<Reply> StartDownload(string path)
    {
        _download = Files.GetValueOrDefault(path)?.Data;
        if (_download is null)
        {
            yield return FileReply(DownloadAnswer, NotFound, Field(4, 0, 0, 0, 0), Field(5, 0, 0), Field(6, 0, 0), Field(7, 0, 0, 0, 0));
            yield break;
        }

        var chunks = (_download.Length + DownloadChunkSize - 1) / DownloadChunkSize;
        yield return FileReply(DownloadAnswer, Found, Field(4, EndianBitConverter.GetBytes(chunks)), Field(5, EndianBitConverter.GetBytes(DownloadChunkSize)),
            Field(6, EndianBitConverter.GetBytes(Crc16.ComputeChecksum(_download))), Field(7, EndianBitConverter.GetBytes(_download.Length - Math.Max(chunks - 1, 0) * DownloadChunkSize)));
        for (var i = 0; i < chunks; i++)
        {
            yield return Chunk(i);
        }
    }

    private Reply Chunk(int index)
    {
        var offset = index * DownloadChunkSize;
        return new Reply(ResponseId.FileDownloadChunk, [.. EndianBitConverter.GetBytes(offset), .. _download![offset..Math.Min(offset + DownloadChunkSize, _download.Length)]]);
    }

    /// <summary>
    /// [2, index] asks for a chunk again; [0] (received) or [3] (failed) ends the download.
    /// </summary>
    private IEnumerable<Reply> DownloadAck(byte[] payload)
    {
        if (payload[0] == ResendChunk && _download != null)
        {
            return [Chunk(EndianBitConverter.ToInt32(payload, 1))];
        }

        _download = null;
        return [];
    }

    /// <summary>
    /// Takes an upload of size bytes to the path unless a file is there or it does not fit.
    /// </summary>
    private Reply StartUpload(string? path, int size)
    {
        var onSdCard = path?.StartsWith("/sd/", StringComparison.Ordinal) == true;
        var free = onSdCard ? (long)SdCardSize - SdFiles.Sum(x => x.Value.Data.Length) : FlashSize - Files.Except(SdFiles).Sum(x => x.Value.Data.Length);
        var returnCode = path is null || size < 0 ? WrongParameters
            : onSdCard && !SdCard ? GeneralError
            : Files.ContainsKey(path) ? AlreadyExists
            : size > free ? NoSpace
            : Found;
        _upload = returnCode == Found ? new Upload(path!, size) : null;
        return FileReply(UploadAnswer, returnCode, Field(3, UploadPacketsBeforeAck));
    }

    /// <summary>
    /// Packets [number, data] in order, as long as the first; every few packets and after the
    /// last the tracker acknowledges [0, number], or asks for the packets again from the first it
    /// lacks [1, number] and answers once they are all there again. A complete file is stored.
    /// </summary>
    private IEnumerable<Reply> ReceiveFileData(CommandId id, byte[] payload)
    {
        if (_upload is not { } upload)
        {
            return [new Reply(ResponseId.FileDataAckNack, [GeneralError, .. EndianBitConverter.GetBytes(0)])];
        }

        var packet = EndianBitConverter.ToInt32(payload, 0);
        if (id == CommandId.FileDataStart)
        {
            upload.Data.Clear();
            (upload.NextPacket, upload.PacketSize) = (1, payload.Length - 4);
        }

        if (packet == upload.NextPacket)
        {
            upload.Data.AddRange(payload[4..]);
            upload.NextPacket++;
        }

        var acknowledgeAt = upload.ResendUntil ?? (packet % UploadPacketsBeforeAck == 0 ? packet
            : Math.Max((upload.Size + upload.PacketSize - 1) / Math.Max(upload.PacketSize, 1), 1));
        if (packet < acknowledgeAt)
        {
            return [];
        }

        upload.ResendUntil = upload.NextPacket <= packet ? packet : null;
        if (upload.ResendUntil != null)
        {
            return [new Reply(ResponseId.FileDataAckNack, [GeneralError, .. EndianBitConverter.GetBytes(upload.NextPacket)])];
        }

        if (upload.Data.Count >= upload.Size)
        {
            Store(upload.Path, [.. upload.Data]);
            _upload = null;
        }

        return [new Reply(ResponseId.FileDataAckNack, [Found, .. EndianBitConverter.GetBytes(packet)])];
    }

    /// <summary>
    /// An upload under way: where to, how big, what has arrived and the packet expected next.
    /// </summary>
    private sealed class Upload(string path, int size)
    {
        public string Path { get; } = path;

        public int Size { get; } = size;

        public List<byte> Data { get; } = [];

        public int NextPacket { get; set; } = 1;

        public int PacketSize { get; set; }

        /// <summary>
        /// The packet to answer at after asking for packets again.
        /// </summary>
        public int? ResendUntil { get; set; }
    }
}
