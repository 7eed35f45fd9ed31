/*
 * Identifies an alert to acknowledge by its ID and its MobileAlertType.
 */
using static LantaZa.Business.AppConstants.AppEnums;

namespace LantaZa.Business.Models
{
    public class SaveAlertAcknowledgementDTO
    {
        public long AlertID { get; set; }

        public MobileAlertType AlertType { get; set; }
    }
}
