// Stand-in for the portal web service: NotificationRepository's calls (alerts and their acknowledgement).
// An acknowledgement names the alert by the id its type uses: message, claim detail, debit-card alert, claim process.
using static LantaZa.Business.AppConstants.AppEnums;

namespace LantaZa.PortalService;

public static class NotificationRoutes
{
    public static long AlertID(AlertDTO a) => a.AlertType switch
    {
        MobileAlertType.AlertMessage => a.MessageID,
        MobileAlertType.RequestReceipt => a.ClaimDetailID,
        MobileAlertType.DebitCardAlert => a.DebitCardAlertID,
        _ => a.ClaimProcessID,
    };

    public static void Map(WebApplication app, Store s)
    {
        app.MapGet(P + "GetAlerts", (HttpContext c) =>
        {
            var acknowledged = c.B("isAcknowledged");
            return s.Alerts.Where(a => a.ParticipantID == s.Part(c)?.ParticipantID && (acknowledged == null || a.IsAcknowledged == acknowledged))
                .OrderByDescending(a => a.CreatedDate).Select(a => { a.AsOnDate = Day(DateTime.Today); return (AlertDTO)a; }).ToList();
        });

        app.MapPost(P + "SaveAlertAcknowledgement", (HttpContext c, List<SaveAlertAcknowledgementDTO> acknowledgements) =>
        {
            var participantID = s.Part(c)?.ParticipantID;
            var alerts = (acknowledgements ?? new()).Select(k => s.Alerts.Find(a => a.ParticipantID == participantID && a.AlertType == k.AlertType && AlertID(a) == k.AlertID)).ToList();
            alerts.ForEach(a => { if (a != null) a.IsAcknowledged = true; });
            return alerts.Count > 0 && alerts.All(a => a != null);
        });
    }
}
