/*
 * Declares card operations for participants and dependents: reading card details and the lost or
 * stolen card page, activating a card, reporting it lost or stolen, and saving a PIN. Each comes
 * in a direct and a Task-returning form with the same parameters; the asynchronous PIN method is
 * spelled SavePinAsync.
 */
using LantaZa.Business.Models;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface ICardRepository
    {
        ParticipantCardDetailsDTO GetParticipantCardDetails(long userID, long participantID);
        Task<ParticipantCardDetailsDTO> GetParticipantCardDetailsAsync(long userID, long participantID);

        CardDetailsDTO GetDependentCardDetails(long userID);
        Task<CardDetailsDTO> GetDependentCardDetailsAsync(long userID);

        LostStolenCardPageDetailsDTO GetLostStolenCardPageDetails(long userID, long participantID, long organizationID, int cardShippingAddressOptionID);
        Task<LostStolenCardPageDetailsDTO> GetLostStolenCardPageDetailsAsync(long userID, long participantID, long organizationID, int cardShippingAddressOptionID);

        /// <summary>
        /// Actions on a card are keyed by participantDependentCardDetailID rather than by user or
        /// participant ID, so callers need that ID from an earlier lookup.
        /// </summary>
        bool ActivateCard(long participantDependentCardDetailID);
        Task<bool> ActivateCardAsync(long participantDependentCardDetailID);

        /// <summary>
        /// Every report carries both the issuance address and the replacement flag; neither
        /// parameter is optional in the interface.
        /// </summary>
        bool ReportLostStolen(long participantDependentCardDetailID, string loginName, CardIssuanceAddressDTO cardIssuanceAddress, bool isLostStolenCardReplacementAllowed);
        Task<bool> ReportLostStolenAsync(long participantDependentCardDetailID, string loginName, CardIssuanceAddressDTO cardIssuanceAddress, bool isLostStolenCardReplacementAllowed);

        /// <summary>
        /// Returns a string rather than a bool; the interface does not say what the string holds.
        /// </summary>
        string SavePIN(long participantDependentCardDetailID, string pin, string loginName, string organizationName);
        Task<string> SavePinAsync(long participantDependentCardDetailID, string pin, string loginName, string organizationName);
    }
}
