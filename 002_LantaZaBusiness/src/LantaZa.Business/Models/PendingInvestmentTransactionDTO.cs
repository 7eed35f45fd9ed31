/*
 * Describes one pending investment transaction; every field is nullable, so the batch, date,
 * transfer type or amount may each be absent.
 */
using System;

namespace LantaZa.Business.Models
{
    public class PendingInvestmentTransactionDTO
    {
        public int? BatchID { get; set; }
        public DateTime? TransactionDate { get; set; }
        public string TransferType { get; set; }
        public decimal? Amount { get; set; }
    }
}
