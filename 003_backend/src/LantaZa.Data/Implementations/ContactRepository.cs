using System;
using System.Threading.Tasks;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;

namespace LantaZa.Data.Implementations
{
    /// <summary>
    /// Reads TPA contact details through the shared HTTP helper, which is the only state this class
    /// holds.
    /// </summary>
    public class ContactRepository : BaseRepository, IContactRepository
    {
        private readonly IHttpHelper HttpHelper;

        #region Constructor
        public ContactRepository(IHttpHelper httpHelper)
        {
            this.HttpHelper = httpHelper;
        }
        #endregion


        #region Get TPA contact details
        /// <summary>
        /// Function for get tpa contact details
        /// </summary>
        /// <param name="tpaID"></param>
        /// <returns>TPA contact details</returns>
        public ContactDetailsDTO GetTpaContactDetails(long tpaID)
        {
            return GetTpaContactDetailsAsync(tpaID).Result;
        }

        /// <summary>
        /// Function for get tpa contact details
        /// </summary>
        /// <param name="tpaID"></param>
        /// <returns>TPA contact details</returns>
        public async Task<ContactDetailsDTO> GetTpaContactDetailsAsync(long tpaID)
        {
            return await Exec(() => {
                // A non-success status from the service gives null here, because the helper
                // returns default(T) for it.
                return this.HttpHelper.CallGet<ContactDetailsDTO>("GetTpaContactDetails", new { tpaID });
            });
        }

        #endregion
    }
}
