/*
 * Describes one plan with its ID, name, type, balance, structure ID, start, end and effective
 * dates, and a flag for FSA store login.
 */
using System;

namespace LantaZa.Business.Models
{
    public class PlanDTO
    {
        public long PlanID { get; set; }

        public string PlanName { get; set; }

        public string PlanType { get; set; }

        public decimal Balance { get; set; }

        public int PlanStructureID { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public DateTime EffectiveDate { get; set; }

        public bool IsFsaStoreLoginEnabled { get; set; }
    }
}
