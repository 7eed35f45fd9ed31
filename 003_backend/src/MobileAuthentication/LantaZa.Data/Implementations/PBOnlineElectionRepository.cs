/*
 * Fetches, validates and saves a participant's online election coverages through the shared HTTP
 * helper. Each operation is a pair. The async method runs the HTTP call inside the base class's
 * Exec. The synchronous method blocks on that task's Result, so it waits for the whole call and
 * reports failures wrapped in an AggregateException. The first argument to each helper call is the
 * nameof string of the synchronous method, so renaming a method changes the name sent. Parameters
 * travel in anonymous objects whose property names become the value names.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;

namespace LantaZa.Data.Implementations
{
    public class PBOnlineElectionRepository : BaseRepository, IPBOnlineElectionRepository
    {
        private readonly IHttpHelper HttpHelper;

        public PBOnlineElectionRepository(IHttpHelper httpHelper)
        {
            HttpHelper = httpHelper;
        }

        public IList<PBOnlineElectionCoverageDTO> GetPBOnlineElectionCoverages(long participantID)
        {
            return GetPBOnlineElectionCoveragesAsync(participantID).Result;
        }

        public async Task<IList<PBOnlineElectionCoverageDTO>> GetPBOnlineElectionCoveragesAsync(long participantID)
        {
            return await Exec(() =>
            {
                // The anonymous object yields one value named participantID.
                return HttpHelper.CallGet<IList<PBOnlineElectionCoverageDTO>>(nameof(GetPBOnlineElectionCoverages), new { participantID });
            });
        }

        public string ValidatePBOnlineElection(List<PBOnlineElectionCoverageDTO> electedCoverages)
        {
            return ValidatePBOnlineElectionAsync(electedCoverages).Result;
        }

        public async Task<string> ValidatePBOnlineElectionAsync(List<PBOnlineElectionCoverageDTO> electedCoverages)
        {
            return await Exec(() =>
            {
                // The elected coverages go as the JSON body with no extra values. The helper's
                // string result is returned as is.
                return HttpHelper.PostWithJsonValues<string>(nameof(ValidatePBOnlineElection), electedCoverages);
            });
        }

        public SavePBOnlineElectionResultDTO SavePBOnlineElection(List<PBOnlineElectionCoverageDTO> electedCoverages, long participantID)
        {
            return SavePBOnlineElectionAsync(electedCoverages, participantID).Result;
        }

        public async Task<SavePBOnlineElectionResultDTO> SavePBOnlineElectionAsync(List<PBOnlineElectionCoverageDTO> electedCoverages, long participantID)
        {
            return await Exec(() =>
            {
                // The coverage list goes as the JSON body, and participantID goes alongside it as
                // a separate value.
                return HttpHelper.PostWithJsonValues<SavePBOnlineElectionResultDTO>(nameof(SavePBOnlineElection), electedCoverages, new { participantID });
            });
        }
    }
}
