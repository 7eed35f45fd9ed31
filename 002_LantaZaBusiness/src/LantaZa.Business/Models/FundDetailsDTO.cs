/*
 * Describes one fund by its IDs, name, ticker and security type, with two percentage values and a
 * market value that may be null.
 */
namespace LantaZa.Business.Models
{
    public class FundDetailsDTO
    {
        public int FundsinPlanID { get; set; }

        public string FundName { get; set; }

        public string Ticker { get; set; }

        public string SecurityType { get; set; }

        public double CurrentPercentage { get; set; }

        public double Percentage { get; set; }

        public decimal? MarketValue { get; set; }

        public int FundID { get; set; }
    }
}
