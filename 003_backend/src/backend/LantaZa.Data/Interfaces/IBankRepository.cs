/*
 * Declares bank lookups and saving of a user's bank details, each in a direct and a Task-returning
 * form. Adding yields a long and updating yields a bool, and both take the same
 * SaveUserBankDetailDTO.
 */
using LantaZa.Business.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface IBankRepository
    {
        IList<BankDTO> GetBanks();
        Task<IList<BankDTO>> GetBanksAsync();

        long AddBankDetails(SaveUserBankDetailDTO userBankDetail);
        Task<long> AddBankDetailsAsync(SaveUserBankDetailDTO userBankDetail);

        bool UpdateBankDetails(SaveUserBankDetailDTO userBankDetail);
        Task<bool> UpdateBankDetailsAsync(SaveUserBankDetailDTO userBankDetail);
    }
}
