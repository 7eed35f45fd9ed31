namespace LantaZa.Business.Models
{
    using System;

    /// <summary>
    /// Plan details of applicable benefits
    /// </summary>
    public class BenefitDTO
    {
        /// <summary>
        /// Employer Eligible Plan ID mapping
        /// </summary>
        public long ParticipantPlanID { get; set; }

        /// <summary>
        /// Plan name
        /// </summary>
        public string PlanName { get; set; }

        /// <summary>
        /// Plan ID
        /// </summary>
        public string PlanID { get; set; }

        /// <summary>
        /// Plan description
        /// </summary>
        public string PlanDescription { get; set; }

        /// <summary>
        /// Planstructure ID
        /// </summary>
        public int PlanStructureID { get; set; }

        /// <summary>
        /// Plan start dae
        /// </summary>
        public DateTime? PlanStartDate { get; set; }

        /// <summary>
        /// Plan endDate
        /// </summary>
        public DateTime? PlanEndDate { get; set; }
    }
}
