// Stand-in for the portal web service, from the command line:
//   dotnet run --project stubs/PortalService --urls http://127.0.0.1:5080
using LantaZa.PortalService;

using var host = PortalServiceHost.Start(args);
Console.WriteLine($"Portal service stand-in listening on {host.Url}");
host.WaitForShutdown();
