/*
 * Returns a repayment ID together with its processed date as a string.
 */
namespace LantaZa.Business.Models
{
    public class SavePlanRepaymentResultDTO
    {
        public long PlanRepaymentID { get; set; }

        public string ProcessedDate { get; set; }
    }
}
