/*
 * Names one fund by its IDs and name, with the percentage assigned to it held as a double.
 */
namespace LantaZa.Business.Models
{
    public class SaveFundDetailsDTO
    {
        public int FundID { get; set; }

        public int FundsinPlanID { get; set; }

        public string FundName { get; set; }

        public double Percentage { get; set; }
    }
}
