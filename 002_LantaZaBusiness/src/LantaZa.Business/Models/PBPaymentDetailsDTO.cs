/*
 * Groups a maximum AciSpeedPay payment amount, a fee payer ID and a service fee.
 */
namespace LantaZa.Business.Models
{
    public class PBPaymentDetailsDTO
    {
        public decimal AciSpeedPayMaxPaymentAmount { get; set; }

        public int FeePayerID { get; set; }

        public decimal ServiceFee { get; set; }
    }
}
