/*
 * Describes one Tpa: its IDs, an optional GUID, its name, and flags for master, active and paid
 * status and the snap claim feature.
 */
using System;

namespace LantaZa.Business.Models
{
    public class TpaDetailsDTO
    {
        public long TpaID { get; set; }

        public long TpaOrganizationID { get; set; }

        public Guid? TpaGuid { get; set; }

        public string TpaName { get; set; }

        public bool IsMasterTPA { get; set; }

        public bool IsTpaActive { get; set; }

        public bool IsTpaPaid { get; set; }

        public bool IsSnapClaimFeatureEnabled { get; set; }
    }
}
