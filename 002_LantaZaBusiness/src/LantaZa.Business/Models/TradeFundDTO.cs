/*
 * Pairs a FundsinPlanID with a fund name.
 */
namespace LantaZa.Business.Models
{
    public class TradeFundDTO
    {
        public int FundsinPlanID { get; set; }

        public string FundName { get; set; }
    }
}
