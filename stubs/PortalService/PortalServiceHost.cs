// Stand-in for the portal web service: the host that answers the app's calls (api/PPService/*, Token,
// the logo) on 127.0.0.1 from an in-memory Store filled from seed.json.
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace LantaZa.PortalService;

public sealed class PortalServiceHost : IDisposable
{
    private readonly WebApplication app;

    public string Url { get; }

    public Store Store { get; }

    private PortalServiceHost(WebApplication app, Store store, string url)
    {
        this.app = app;
        Store = store;
        Url = url;
    }

    /// <summary>Starts the service on 127.0.0.1, on the port of --urls or else a free one.</summary>
    public static PortalServiceHost Start(params string[] args)
    {
        var dir = Path.GetDirectoryName(typeof(PortalServiceHost).Assembly.Location);
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = dir });
        var urls = builder.Configuration["urls"];
        var port = string.IsNullOrEmpty(urls) ? 0 : new Uri(urls.Split(';')[0].Replace("*", "localhost").Replace("+", "localhost")).Port;
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.Converters.Add(new SeedDate());
        });

        var store = Store.Load(Path.Combine(dir, "seed.json"), builder.Configuration);
        var app = builder.Build();

        // One request at a time: the store is plain lists.
        var gate = new SemaphoreSlim(1);
        app.Use(async (context, next) =>
        {
            await gate.WaitAsync();
            try { await next(); } finally { gate.Release(); }
        });

        LoginRoutes.Map(app, store);
        HomeRoutes.Map(app, store);
        UserRoutes.Map(app, store);
        ProfileRoutes.Map(app, store);
        AccountRoutes.Map(app, store);
        NotificationRoutes.Map(app, store);
        TransactionRoutes.Map(app, store);
        ClaimRoutes.Map(app, store);
        PaymentRoutes.Map(app, store);
        BankRoutes.Map(app, store);
        ContributionRoutes.Map(app, store);
        CardRoutes.Map(app, store);
        ContactRoutes.Map(app, store);

        app.StartAsync().GetAwaiter().GetResult();
        var url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        return new PortalServiceHost(app, store, url.TrimEnd('/'));
    }

    public void WaitForShutdown() => app.WaitForShutdown();

    public void Dispose()
    {
        app.StopAsync().GetAwaiter().GetResult();
        ((IDisposable)app).Dispose();
    }
}
