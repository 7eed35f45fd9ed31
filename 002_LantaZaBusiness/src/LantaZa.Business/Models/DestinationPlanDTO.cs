/*
 * Describes a plan by ID, name and type, with start and end dates that may be null.
 */
namespace LantaZa.Business.Models
{
    using System;

    public class DestinationPlanDTO
    {
        public long PlanID { get; set; }

        public string PlanName { get; set; }

        public string PlanType { get; set; }

        public DateTime? PlanStartDate { get; set; }

        public DateTime? PlanEndDate { get; set; }
    }
}
