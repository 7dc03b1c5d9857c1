// Starts the FOTA web service stand-in on a local port: dotnet run --project stubs/FotaApi -- <port>
using FotaApi;

using var server = new FotaServer(int.Parse(args[0]));
Console.WriteLine($"FOTA web service stand-in on http://localhost:{args[0]}/ (Enter ends it)");
Console.ReadLine();
