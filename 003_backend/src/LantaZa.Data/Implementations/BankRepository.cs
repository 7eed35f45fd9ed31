/*
 * Reads the list of banks and adds or updates a user's bank details through the shared
 * IHttpHelper. Each operation is an async method wrapped in Exec, plus a synchronous twin that
 * waits on Result. The read uses CallGet with no parameters, while both writes post the
 * SaveUserBankDetailDTO as a JSON body.
 */
using Newtonsoft.Json;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Implementations
{
    public class BankRepository : BaseRepository, IBankRepository
    {
        private readonly IHttpHelper HttpHelper;

        public BankRepository(IHttpHelper httpHelper)
        {
            HttpHelper = httpHelper;
        }

        public IList<BankDTO> GetBanks()
        {
            return GetBanksAsync().Result;
        }

        public async Task<IList<BankDTO>> GetBanksAsync()
        {
            return await Exec(() =>
                         {
                             // null is passed as the parameter object because this operation takes
                             // no inputs.
                             return HttpHelper.CallGet<IList<BankDTO>>("GetBanks", null);
                         });
        }

        public long AddBankDetails(SaveUserBankDetailDTO userBankDetail)
        {
            return AddBankDetailsAsync(userBankDetail).Result;
        }

        public async Task<long> AddBankDetailsAsync(SaveUserBankDetailDTO userBankDetail)
        {
            // The DTO is the JSON body, and the third argument is null because no extra values go
            // with it. The long returned is whatever the service sends back.
            return await Exec(() => HttpHelper.PostWithJsonValues<long>("AddBankDetails", userBankDetail, null));
        }

        public bool UpdateBankDetails(SaveUserBankDetailDTO userBankDetail)
        {
            return UpdateBankDetailsAsync(userBankDetail).Result;
        }

        public async Task<bool> UpdateBankDetailsAsync(SaveUserBankDetailDTO userBankDetail)
        {
            return await Exec(() => HttpHelper.PostWithJsonValues<bool>("UpdateBankDetails", userBankDetail, null));
        }
    }
}
