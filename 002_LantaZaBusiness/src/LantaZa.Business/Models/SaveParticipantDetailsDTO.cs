/*
 * Extends ParticipantBaseDTO with a user ID, login name and organization name.
 */
namespace LantaZa.Business.Models
{
    public class SaveParticipantDetailsDTO : ParticipantBaseDTO
    {
        public long UserID { get; set; }

        public string LoginName { get; set; }

        public string OrganizationName { get; set; }
    }
}
