/*
 * Declares a lookup of contact details by tpaID, in a direct and a Task-returning form.
 */
using LantaZa.Business.Models;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface IContactRepository
    {
        ContactDetailsDTO GetTpaContactDetails(long tpaID);

        Task<ContactDetailsDTO> GetTpaContactDetailsAsync(long tpaID);
    }
}
