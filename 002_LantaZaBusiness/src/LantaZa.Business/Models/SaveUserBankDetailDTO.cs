/*
 * Extends UserBankDetailDTO with a user ID, a participant ID and a full name.
 */
namespace LantaZa.Business.Models
{
    public class SaveUserBankDetailDTO : UserBankDetailDTO
    {
        public long UserID { get; set; }

        public long ParticipantID { get; set; }

        public string FullName { get; set; }
    }
}
