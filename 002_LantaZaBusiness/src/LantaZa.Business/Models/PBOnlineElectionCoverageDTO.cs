/*
 * Describes one coverage offered for online election, with selection and IsUsingSMT flags, the
 * current tier name and cost, and lists of the available tiers and covered dependents.
 */
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class PBOnlineElectionCoverageDTO
    {
        public long PBCoverageHeaderID { get; set; }

        public string BenefitName { get; set; }

        public bool IsSelected { get; set; }

        public bool IsUsingSMT { get; set; }

        /// <summary>
        /// Nullable, so a coverage may carry no rate header ID at all.
        /// </summary>
        public int? PBBenefitRateHeaderID { get; set; }

        public string CurrentTierName { get; set; }

        public decimal CurrentCost { get; set; }

        public IList<PBCoverageTierDTO> PBCoverageTiers { get; set; }

        public IList<PBCoveredDependentDTO> PBCoveredDependents { get; set; }
    }
}
