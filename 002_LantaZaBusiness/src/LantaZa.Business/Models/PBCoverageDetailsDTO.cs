namespace LantaZa.Business.Models
{
    using System;

    /// <summary>
    /// Represents PB coverage details
    /// </summary>
    public class PBCoverageDetailsDTO
    {
        /// <summary>
        /// Gets or sets the plan ID.
        /// </summary>
        /// <value>
        /// The plan ID.
        /// </value>
        public long PlanID { get; set; }

        /// <summary>
        /// Gets or sets the type of the plan.
        /// </summary>
        /// <value>
        /// The type of the plan.
        /// </value>
        public string PlanType { get; set; }

        /// <summary>
        /// Gets or sets the name of the plan.
        /// </summary>
        /// <value>
        /// The name of the plan.
        /// </value>
        public string PlanName { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the tier level.
        /// </summary>
        /// <value>
        /// The tier level.
        /// </value>
        public string Tier_Level { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>
        /// The start date.
        /// </value>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        /// <value>
        /// The expiration date.
        /// </value>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Gets or sets the current due date.
        /// </summary>
        /// <value>
        /// The current due date.
        /// </value>
        public DateTime? CurrentDueDate { get; set; }

        /// <summary>
        /// Gets or sets the current amount due.
        /// </summary>
        /// <value>
        /// The current amount due.
        /// </value>
        public decimal CurrentAmountDue { get; set; }

        /// <summary>
        /// Gets or sets the next due date.
        /// </summary>
        /// <value>
        /// The next due date.
        /// </value>
        public DateTime? NextDueDate { get; set; }

        /// <summary>
        /// Gets or sets the next amount due.
        /// </summary>
        /// <value>
        /// The next amount due.
        /// </value>
        public decimal NextAmountDue { get; set; }

        /// <summary>
        /// Gets or sets the paid through date.
        /// </summary>
        /// <value>
        /// The paid through date.
        /// </value>
        public DateTime PaidThroughDate { get; set; }

        /// <summary>
        /// Gets or sets the billing schedule verbiage.
        /// </summary>
        /// <value>
        /// The billing schedule verbiage.
        /// </value>
        public string BillingScheduleVerbiage { get; set; }
    }
}
