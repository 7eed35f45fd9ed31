/*
 * Describes one fund holding, keyed by FundID and FundsinPlanID, with its name and ticker; Share
 * and MarketValue are nullable.
 */
namespace LantaZa.Business.Models
{
    public class PortfolioDetailsDTO
    {
        public int FundID { get; set; }

        public int FundsinPlanID { get; set; }

        public string Fund { get; set; }

        public decimal? Share { get; set; }

        public decimal? MarketValue { get; set; }

        public string Ticker { get; set; }
    }
}
