/*
 * Declares reading PB online election coverages, validating a chosen set and saving it, each in a
 * direct and a Task-returning form. The same coverage DTO type is returned by the read and taken
 * by validation and save.
 */
using LantaZa.Business.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface IPBOnlineElectionRepository
    {
        IList<PBOnlineElectionCoverageDTO> GetPBOnlineElectionCoverages(long participantID);
        Task<IList<PBOnlineElectionCoverageDTO>> GetPBOnlineElectionCoveragesAsync(long participantID);

        /// <summary>
        /// Validation returns a string and the interface does not enforce calling it before the
        /// save.
        /// </summary>
        string ValidatePBOnlineElection(List<PBOnlineElectionCoverageDTO> electedCoverages);
        Task<string> ValidatePBOnlineElectionAsync(List<PBOnlineElectionCoverageDTO> electedCoverages);

        /// <summary>
        /// The save takes participantID alongside the coverages, unlike validation.
        /// </summary>
        SavePBOnlineElectionResultDTO SavePBOnlineElection(List<PBOnlineElectionCoverageDTO> electedCoverages, long participantID);
        Task<SavePBOnlineElectionResultDTO> SavePBOnlineElectionAsync(List<PBOnlineElectionCoverageDTO> electedCoverages, long participantID);
    }
}
