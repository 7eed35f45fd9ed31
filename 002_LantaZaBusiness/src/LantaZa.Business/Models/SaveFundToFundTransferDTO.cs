/*
 * Requests a transfer out of one fund for a participant plan, giving the transferred value and
 * fund, a one-character transfer type, the destination fund details and the source fund IDs.
 */
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class SaveFundToFundTransferDTO
    {
        public long UserID { get; set; }

        public long ParticipantPlanID { get; set; }

        public long TpaID { get; set; }

        public decimal TransferredValue { get; set; }

        public string TransferredFund { get; set; }

        public char TransferType { get; set; }

        public IList<SaveFundDetailsDTO> FundDetails { get; set; }

        public int TransferFundID { get; set; }

        public int TransferredFundsinPlanID { get; set; }
    }
}
