/*
 * Reports a completed fund transfer: destination funds, account number, source fund, confirmation
 * number and date as strings, transfer type and transferred value.
 */
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class SaveFundToFundTransferResultDTO
    {
        public IList<FundDTO> DestinationFunds { get; set; }

        public string AccountNumber { get; set; }

        public string SourceFund { get; set; }

        public string ConfirmationNumber { get; set; }

        public string ConfirmationDate { get; set; }

        public char TransferType { get; set; }

        public decimal TransferredValue { get; set; }
    }
}
