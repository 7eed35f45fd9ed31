/*
 * Summarises an account: the total balance due and its due date, the last payment's amount, date
 * and check number, two status flags, and a list of plans with their balances.
 */
using System;
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class PBSummaryDTO
    {
        /// <summary>
        /// AsOnDate is text, while the due and payment dates below are DateTime values.
        /// </summary>
        public string AsOnDate { get; set; }

        public decimal TotalBalanceDue { get; set; }

        public DateTime TotalBalanceDueDate { get; set; }

        public decimal LastPaymentAmount { get; set; }

        public DateTime LastPaymentRecievedDate { get; set; }

        public string LastPaymentCheckNumber { get; set; }

        public bool HasGracedOutCoverageWithBalanceDue { get; set; }

        public bool HasCoveragesToElect { get; set; }

        public List<PBPlanDTO> PBPlans { get; set; }
    }
}
