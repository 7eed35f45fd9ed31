namespace LantaZa.Business.Models
{
    using System;

    /// <summary>
    /// Plan with a decimal balance and a date range. A null date means that bound is not recorded.
    /// </summary>
    public class ParticipantInitiatedContributionPlanDTO
    {
        /// <summary>
        /// ParticipantPlan ID of the employer eligible plan.
        /// </summary>
        public long ParticipantPlanID { get; set; }

        /// <summary>
        /// Gets or sets the plan code.
        /// </summary>
        public string PlanCode { get; set; }

        /// <summary>
        /// Gets or sets the name of the plan.
        /// </summary>
        public string PlanName { get; set; }

        /// <summary>
        /// Gets or sets the balance.
        /// </summary>
        public decimal Balance { get; set; }
        
        /// <summary>
        /// Gets or sets the plan start date.
        /// </summary>
        public DateTime? PlanStartDate { get; set; }

        /// <summary>
        /// Gets or sets the plan end date.
        /// </summary>
        public DateTime? PlanEndDate { get; set; }
    }
}
