/*
 * Describes one trade: reference number, date as a string, fund name and security type,
 * transaction type and text, dollar value, shares, share price, cash and save flags, and fund ID.
 */
namespace LantaZa.Business.Models
{
    public class TradeHistoryDTO
    {
        public string ReferenceNumber { get; set; }

        public string TradeTxnDate { get; set; }

        public string FundName { get; set; }

        public string SecurityType { get; set; }

        public string TransactionType { get; set; }

        public string Transaction { get; set; }

        public decimal DollarValue { get; set; }

        public decimal Shares { get; set; }

        public decimal SharePrice { get; set; }

        public bool IsCash { get; set; }

        public bool IsSave { get; set; }

        public int FundID { get; set; }
    }
}
