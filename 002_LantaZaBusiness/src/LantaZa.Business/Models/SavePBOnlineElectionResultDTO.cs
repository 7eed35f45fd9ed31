/*
 * Returns the completion date of an election and the list of coverages elected.
 */
using System;
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class SavePBOnlineElectionResultDTO
    {
        public DateTime CompletionDate { get; set; }

        public IList<ElectedCoverageDTO> ElectedCoverages { get; set; }
    }
}
