/*
 * Describes one consent record with its type, creation date, status text and nullable dates for
 * last SSO, expiration, revocation and expiry.
 */
using System;

namespace LantaZa.Business.Models
{
    public class UserConsentDTO
    {
        public long UserConsentId { get; set; }

        public string ConsentType { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? DateLastSSO { get; set; }

        /// <summary>
        /// ExpirationDate and DateExpired are separate nullable fields and may be set
        /// independently.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        public DateTime? DateRevoked { get; set; }
        
        public DateTime? DateExpired { get; set; }

        public string Status { get; set; }
    }
}
