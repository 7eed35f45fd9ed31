/*
 * Gives a trade history page its start and end dates as strings and its list of funds.
 */
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class TradeHistoryPageDTO
    {
        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public IList<TradeFundDTO> TradeFunds { get; set; }
    }
}
