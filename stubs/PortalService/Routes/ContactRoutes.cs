// Stand-in for the portal web service: ContactRepository's call (the TPA's support contact details).
namespace LantaZa.PortalService;

public static class ContactRoutes
{
    public static void Map(WebApplication app, Store s)
    {
        app.MapGet(P + "GetTpaContactDetails", (HttpContext c) => s.Tpas.Find(t => t.TpaID == c.L("tpaID"))?.Contact);
    }
}
